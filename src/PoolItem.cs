using UnityEngine;

/// <summary>
/// An object that lives in a Pool; its scripts subscribe to the spawn and despawn callbacks to reset
/// themselves.
/// </summary>
public class PoolItem : MonoBehaviour
{
    public delegate void OnSpawn();
    public delegate void OnDespawn();

    public Pool MyPool;
    public int UniqueID;
    public OnSpawn OnSpawnDelegate;
    public OnDespawn OnDespawnDelegate;

    public void Despawn()
    {
        if (OnDespawnDelegate != null)
        {
            OnDespawnDelegate();
        }

        gameObject.SetActive(false);
    }
}
