using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps inactive copies of one prefab; Size of them are made when the pool wakes and more when
/// none is free. An item's place in ItensOnPool is its UniqueID, so the same pool gives the same
/// IDs after the scene is loaded again.
/// </summary>
public class Pool : MonoBehaviour
{
    public Transform Prefab;
    public int Size;
    public List<PoolItem> ItensOnPool = new List<PoolItem>();

    void Awake()
    {
        while (ItensOnPool.Count < Size)
        {
            CreateItem();
        }
    }

    /// <summary>
    /// Activates a free item at the position (its scripts wake on the first spawn), then fires its
    /// OnSpawnDelegate.
    /// </summary>
    public PoolItem Spawn(Vector3 position)
    {
        PoolItem item = ItensOnPool.Find(i => !i.gameObject.activeSelf);
        if (item == null)
        {
            item = CreateItem();
        }

        item.transform.position = position;
        item.gameObject.SetActive(true);

        if (item.OnSpawnDelegate != null)
        {
            item.OnSpawnDelegate();
        }
        return item;
    }

    public int GetIndexOf(PoolItem item)
    {
        return ItensOnPool.IndexOf(item);
    }

    public PoolItem GetItemById(int id)
    {
        return ItensOnPool.Find(i => i.UniqueID == id);
    }

    private PoolItem CreateItem()
    {
        // The prefab is kept inactive, so its copies stay asleep until spawned.
        Transform copy = Instantiate(Prefab);
        PoolItem item = copy.GetComponent<PoolItem>();
        item.MyPool = this;
        item.UniqueID = ItensOnPool.Count;
        ItensOnPool.Add(item);
        return item;
    }
}
