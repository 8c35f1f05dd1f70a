/*
 * Registry of active buildings, reached through the static Shared instance. Subscribing twice has
 * no effect, and unsubscribing an unknown building is ignored.
 */
using UnityEngine;
using System.Collections.Generic;

public class StructuresManager : MonoBehaviour
{
    public static StructuresManager Shared;
   
    private List<Building> _activeBuildings;

    
    void Awake()
    {
        if (Shared != null)
        {
            Destroy(gameObject);
            return;
        }
        Shared = this;
    }

    public static void SubscribeBuilding(Building building)
    {
        // The list is created on the first subscribe, so GetBuildingList returns null until some
        // building subscribes.
        if (Shared._activeBuildings == null)
        {
            Shared._activeBuildings = new List<Building>();
        }

        if (Shared._activeBuildings.Contains(building))
        {
            return;
        }

        Shared._activeBuildings.Add(building);
    }

    public static void UnsubscribeBuilding(Building building)
    {
        if (Shared._activeBuildings == null || !Shared._activeBuildings.Contains(building))
        {
            return;
        }

        Shared._activeBuildings.Remove(building);
    }

    public List<Building> GetBuildingList()
    {
        // Returns the list itself, so callers see later subscriptions.
        return _activeBuildings;
    }
}
