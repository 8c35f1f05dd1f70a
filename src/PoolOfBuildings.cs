using UnityEngine;

/// <summary>
/// The pools of the buildings, found by the pool name that the save data keeps.
/// </summary>
public class PoolOfBuildings : MonoBehaviour
{
    public static PoolOfBuildings Shared;
    public Pool[] Pools;

    void Awake()
    {
        if (Shared != null)
        {
            Destroy(gameObject);
            return;
        }
        Shared = this;
    }

    public static Pool GetPoolOfBuilding(string name)
    {
        foreach (Pool pool in Shared.Pools)
        {
            if (pool.name == name)
            {
                return pool;
            }
        }
        return null;
    }
}
