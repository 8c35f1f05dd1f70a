/*
 * Extracts from one assigned tree or stone resource while the game runs and the base workplace
 * reports it is working, turning progress into resource income. SetupResource links a resource, or
 * LoadExtractorData does so from a saved pool index, and its pool index is recorded. Update
 * extracts only while a usable resource exists. HasResource raises or clears the warning icon as a
 * side effect. Destroying the building re-enables the resource's collider and resets progress and
 * the workplace.
 */
using UnityEngine;

public class Extractor : Workplace
{
    public ResourceToExtract ResourceToExtract;
    public Warning Warnings;
    public Resource CurrentResource { get { return _currentResource; } set { _currentResource = value; } }
    public int CurrentResourceIndex { get { return _currentResourceIndex; } set { _currentResourceIndex = value; } }

    private Resource _currentResource;
    private int _currentResourceIndex = -1;

    void Awake()
    {
        SetupExtractor();
        // Hooks the building's destroy callback so the resource link is released before the
        // building despawns.
        building.OnDestroyDelegate += OnExtractorDestroy;
    }

    void Start()
    {
        if(Warnings == null)
        {
            // Used only when the inspector left Warnings empty; HasResource needs it from the
            // first Update on.
            Warnings = transform.FindChild("Warnings").GetComponent<Warning>();
        }
        
    }

    public void SetupExtractor ()
    {
        SetupWorkplace(WorkplaceType.Extractor);

        building.Type = BuildingType.Workshop;
        productionIcon.SetupProductionIcon(ResourceToExtract);
    }

    void Update()
    {
        if(GameManager.Shared == null || !GameManager.IsRunning)
        {
            return;
        }
      
        if (IsWorking && HasResource())
        {
            DoExtraction();
        }
    }

    void FixedUpdate ()
    {
        if (GameManager.Shared == null || !GameManager.IsRunning)
        {
            return;
        }

        CheckWorkStatus();
    }

    public float GetProductionValue ()
    {
        // Share of the current cycle done: progress 3 of an ExtractionTime of 6 gives 0.5.
        return (productionProgress == 0) ? 0 : productionProgress / ResourceToExtract.ExtractionTime;
    }

    public void SetupResource (Resource resource)
    {
        // Resources of another type are ignored, and the current link is kept.
        if(resource.ResourceType == ResourceToExtract.Type)
        {
            _currentResource = resource;

            // Green resources are looked up in the tree pool and all others in the stone pool;
            // LoadExtractorData reads the same pools to restore the link.
            if(ResourceToExtract.Type == ResourceType.Green)
            {
                _currentResourceIndex = ResourcesManager.Shared.PoolOfTrees.GetIndexOf(resource.GetComponent<PoolItem>());
            }
            else
            {
                _currentResourceIndex = ResourcesManager.Shared.PoolOfStones.GetIndexOf(resource.GetComponent<PoolItem>());
            }

            // The collider stays off while the resource is assigned; OnExtractorDestroy turns it
            // back on.
            _currentResource.GetComponent<Collider>().enabled = false;
        }
    }

    private void OnExtractorDestroy ()
    {
        if(_currentResource != null)
        {
            _currentResource.GetComponent<Collider>().enabled = true;
        }
        _currentResource = null;
        productionProgress = 0f;
        ResetWorkplace();
    }

    private void DoExtraction ()
    {
        CalculateProductionProgress();

        // At the full ExtractionTime, progress restarts from zero and Amount is requested from the
        // resource; whatever GetResource returns is what gets added to the stock.
        if (productionProgress >= ResourceToExtract.ExtractionTime)
        {
            productionProgress = 0f;
            ResourcesManager.AddResource(ResourceToExtract.Type, _currentResource.GetResource(ResourceToExtract.Amount));
            productionIcon.ShowIcon();
        }
    }

    public bool HasResource ()
    {
        // Empty or depleted counts as no resource and shows the exclamation; every call sets the
        // icon.
        if(_currentResource == null || _currentResource.Depleted)
        {
            Warnings.SetExclamation(true);
            return false;
        }

        Warnings.SetExclamation(false);
        return true;
    }

    /// <summary>
    /// Restores a link from a saved index. An out-of-range index is only logged, and the extractor
    /// keeps whatever resource it had.
    /// </summary>
    public void LoadExtractorData (int index)
    {
        Resource resource = null;
        if(ResourceToExtract.Type == ResourceType.Green)
        {
            if(index < 0 || index >= ResourcesManager.Shared.PoolOfTrees.ItensOnPool.Count)
            {
                Debug.Log("Invalid index: " + index);
                return;
            }
            else
            {
                var poolItem = ResourcesManager.Shared.PoolOfTrees.ItensOnPool[index];
                resource = poolItem.GetComponent<Resource>();
            }
        }
        else
        {
            if (index < 0 || index >= ResourcesManager.Shared.PoolOfStones.ItensOnPool.Count)
            {
                Debug.Log("Invalid index: " + index);
                return;
            }
            else
            {
                var poolItem = ResourcesManager.Shared.PoolOfStones.ItensOnPool[index];
                resource = poolItem.GetComponent<Resource>();
            }
        }

        SetupResource(resource);

    }
    
}

[System.Serializable]
public class ResourceToExtract
{
    public ResourceType Type;
    public int Amount;
    public float ExtractionTime;

    /// <summary>
    /// Maps a resource type to its localization key; unknown types give an empty string.
    /// </summary>
    public static string ConvertToString (ResourceType type)
    {
        switch (type)
        {
            case ResourceType.Green:
                return "STRING_GREEN";
            case ResourceType.Grey:
                return "STRING_BLUE";
            case ResourceType.Yellow:
                return "STRING_YELLOW";
            default:
                return string.Empty;
        }
    }
}
