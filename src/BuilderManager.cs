using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The build mode: shows the preview of the chosen building where the player stands, tints it when
/// the tiles are taken or the costs can't be paid, and builds it from the preview's pool when the
/// player is tapped. Only the buildings of the village level and below can be chosen.
/// </summary>
public class BuilderManager : MonoBehaviour
{
    public static BuilderManager Shared;
    public PreviewPoolLink[] Previews;
    /// <summary>
    /// The village level each preview needs, in the order of Previews.
    /// </summary>
    public int[] PreviewLevels;
    public int VillageLevel = 1;

    public bool InBuildMode { get { return _inBuildMode; } }

    private bool _inBuildMode;
    private int _index;
    private PreviewPoolLink _current;
    private List<PreviewPoolLink> _available = new List<PreviewPoolLink>();

    void Awake()
    {
        if (Shared != null)
        {
            Destroy(gameObject);
            return;
        }
        Shared = this;

        SetVillageLevel(false);
    }

    /// <summary>
    /// Makes the buildings of VillageLevel and below available; with announce, says so when there
    /// are new ones.
    /// </summary>
    public void SetVillageLevel(bool announce)
    {
        int before = _available.Count;
        _available.Clear();

        for (int i = 0; i < Previews.Length; i++)
        {
            if (PreviewLevels[i] <= VillageLevel)
            {
                _available.Add(Previews[i]);
            }
        }

        if (announce && _available.Count > before)
        {
            WarningPanel.ShowMessage("WARNING_NEW_BUILDINGS");
        }
    }

    public void PrepareToBuilding()
    {
        _inBuildMode = true;
        _index = 0;
        ShowBuilding();
    }

    public void ShowNextBuilding()
    {
        _index = (_index + 1) % _available.Count;
        ShowBuilding();
    }

    public void ShowPreviewBuilding()
    {
        _index = (_index + _available.Count - 1) % _available.Count;
        ShowBuilding();
    }

    /// <summary>
    /// Takes the costs and builds the current building where the player stands; refused with a
    /// warning when its tiles are taken or the costs can't be paid.
    /// </summary>
    public void CompleteBuildingProcess()
    {
        Building definition = _current.Building;
        Vector3 position = BuildPosition();

        if (!TilesAreFree(position))
        {
            WarningPanel.ShowMessage("WARNING_PLACE_TAKEN");
            return;
        }

        if (!CanPay(definition))
        {
            WarningPanel.ShowMessage("WARNING_NO_RESOURCES");
            return;
        }

        ResourcesManager.GetResource(ResourceType.Green, definition.GreenValue);
        ResourcesManager.GetResource(ResourceType.Yellow, definition.YellowValue);
        ResourcesManager.GetResource(ResourceType.Grey, definition.GreyValue);

        Building building = _current.ToBuildPool.Spawn(position).GetComponent<Building>();
        if (_current.IsExtractor)
        {
            BindNearestResource(building.GetComponent<Extractor>());
        }

        PlayerDataManager.Shared.CreateBuildingData(building);
        FinishBuildingProcess();
    }

    public void FinishBuildingProcess()
    {
        if (_current != null)
        {
            _current.Hide();
            _current = null;
        }

        BuildPanel.Shared.ClosePanel();
        _inBuildMode = false;
    }

    private void ShowBuilding()
    {
        PreviewPoolLink preview = _available[_index];
        if (_current != null && _current != preview)
        {
            _current.Hide();
        }

        _current = preview;
        _current.SetupPoolLink();
        // A preview still hiding from before is kept on.
        _current.StopAllCoroutines();
        _current.transform.position = BuildPosition();
        _current.Show();

        Building definition = _current.Building;
        if (!definition.Setuped)
        {
            SetupDescriptions(definition);
        }

        BuildPanel.Shared.ShowPanel(definition);
        _current.Blocked(!TilesAreFree(BuildPosition()) || !CanPay(definition));
    }

    private Vector3 BuildPosition()
    {
        Vector3 position = Player.Shared.transform.position;
        position.y = 0f;
        return position;
    }

    private void SetupDescriptions(Building definition)
    {
        Extractor extractor = definition.GetComponent<Extractor>();
        MaterialsProducer materialsProducer = definition.GetComponent<MaterialsProducer>();
        GoodsProducer goodsProducer = definition.GetComponent<GoodsProducer>();
        Residence residence = definition.GetComponent<Residence>();

        if (extractor != null)
        {
            definition.SetupDefinition(PerMinute(extractor.ResourceToExtract.Amount, extractor.ResourceToExtract.ExtractionTime), ResourceToExtract.ConvertToString(extractor.ResourceToExtract.Type));
        }
        else if (materialsProducer != null)
        {
            definition.SetupDefinition(PerMinute(materialsProducer.Production.Amount, materialsProducer.Production.ProductionTime), RawMaterial.ConvertToString(materialsProducer.Production.Type));
        }
        else if (goodsProducer != null)
        {
            definition.SetupDefinition(PerMinute(goodsProducer.Production.Amount, goodsProducer.Production.ProductionTime), Goods.ConvertToString(goodsProducer.Production.Type));
        }
        else if (residence != null)
        {
            definition.SetupDefinition(PerMinute(residence.YellowProduction, ResourcesManager.Shared.TimeToProcessTaxes), "STRING_YELLOW");
        }
        else
        {
            definition.SetupDefinition(0, "STRING_YELLOW");
        }

        if (goodsProducer != null)
        {
            definition.SetupCostDefinition(definition.GetComponent<MaterialsConsumer>());
        }
        else if (residence != null)
        {
            definition.SetupCostDefinition(definition.GetComponent<GoodsConsumer>());
        }
        else
        {
            definition.SetupCostDefinition();
        }
    }

    private static int PerMinute(int amount, float seconds)
    {
        return Mathf.RoundToInt(amount * 60f / seconds);
    }

    /// <summary>
    /// The building's tiles, two units round the position, must lie in the world and hold nothing.
    /// </summary>
    private static bool TilesAreFree(Vector3 position)
    {
        for (int x = (int)position.x - 2; x <= (int)position.x + 2; x++)
        {
            for (int y = (int)position.z - 2; y <= (int)position.z + 2; y++)
            {
                if (x < 0 || y < 0 || x >= WorldManager.Shared.WorldWidth || y >= WorldManager.Shared.WorldHeight ||
                    WorldManager.Shared.GetWorldData(x, y) != null)
                {
                    return false;
                }
            }
        }
        return true;
    }

    private static bool CanPay(Building definition)
    {
        return ResourcesManager.HasResource(ResourceType.Green, definition.GreenValue) &&
               ResourcesManager.HasResource(ResourceType.Yellow, definition.YellowValue) &&
               ResourcesManager.HasResource(ResourceType.Grey, definition.GreyValue);
    }

    /// <summary>
    /// Binds the extractor to the nearest spawned resource of its type that is not spent and that no
    /// other extractor holds (a held resource has its collider off).
    /// </summary>
    private static void BindNearestResource(Extractor extractor)
    {
        Pool pool = extractor.ResourceToExtract.Type == ResourceType.Green ? ResourcesManager.Shared.PoolOfTrees : ResourcesManager.Shared.PoolOfStones;
        Resource nearest = null;
        float nearestDistance = float.MaxValue;

        foreach (PoolItem item in pool.ItensOnPool)
        {
            Resource resource = item.GetComponent<Resource>();
            if (!item.gameObject.activeSelf || resource.Depleted || !resource.GetComponent<Collider>().enabled)
            {
                continue;
            }

            float distance = Vector3.Distance(item.transform.position, extractor.transform.position);
            if (distance < nearestDistance)
            {
                nearest = resource;
                nearestDistance = distance;
            }
        }

        if (nearest != null)
        {
            extractor.SetupResource(nearest);
        }
    }
}
