using UnityEngine;

/// <summary>
/// A tree (green) or a stone (grey) that an extractor draws from. While spawned it stands on its
/// tile, which nothing can roll onto.
/// </summary>
public class Resource : MonoBehaviour
{
    public ResourceType ResourceType;
    public int Amount = 100;

    public bool Depleted { get { return Amount <= 0; } }
    public PoolItem PoolItem { get { return GetComponent<PoolItem>(); } }

    void Awake()
    {
        PoolItem.OnSpawnDelegate += BlockTile;
        PoolItem.OnDespawnDelegate += FreeTile;
    }

    /// <summary>
    /// Takes at most what is left and returns the amount taken.
    /// </summary>
    public int GetResource(int amount)
    {
        int taken = amount < Amount ? amount : Amount;
        SetCurrentAmount(Amount - taken);
        return taken;
    }

    public int GetCurrentAmount()
    {
        return Amount;
    }

    /// <summary>
    /// Every change is recorded in the save data under the pool item's UniqueID.
    /// </summary>
    public void SetCurrentAmount(int amount)
    {
        Amount = amount;
        PlayerDataManager.Shared.Data.SetRawResourceAmount(this);
    }

    private void BlockTile()
    {
        WorldManager.Shared.SetWorldData((int)transform.position.x, (int)transform.position.z, TileType.BlockMovement);
    }

    private void FreeTile()
    {
        WorldManager.Shared.RemoveWorldDataStatus((int)transform.position.x, (int)transform.position.z);
    }
}
