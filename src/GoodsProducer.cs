/*
 * Turns raw materials into goods while the game runs and the workplace reports it is working. A
 * cycle pays out only when progress reaches ProductionTime and the sibling MaterialsConsumer has
 * every input, which it then deducts.
 */
using UnityEngine;

public class GoodsProducer : Workplace
{
    public GoodsToProduce Production;
    
    public MaterialsConsumer Materials { get { return _materialsConsumer; } }

    private MaterialsConsumer _materialsConsumer;

    void Awake ()
    {
        SetupGoodsProducer();
        // Destroying the building resets progress and the workplace.
        building.OnDestroyDelegate += OnBuildingDestroy;
    }

    public void SetupGoodsProducer ()
    {
        _materialsConsumer = GetComponent<MaterialsConsumer>();

        SetupWorkplace(WorkplaceType.GoodsProducer);

        building.Type = BuildingType.Workshop;
        productionIcon.SetupProductionIcon(Production);
    }

    void Update ()
    {
        if(GameManager.Shared == null || !GameManager.IsRunning)
        {
            return;
        }

        if(IsWorking)
        {
            DoProduction(); 
        }
    }

    void FixedUpdate()
    {
        if (GameManager.Shared == null || !GameManager.IsRunning)
        {
            return;
        }

        CheckWorkStatus();
    }

    private void OnBuildingDestroy ()
    {
        productionProgress = 0f;
        ResetWorkplace();
    }

    private void DoProduction ()
    {
        CalculateProductionProgress();

        // Progress is reset only here, after a successful output, so a finished cycle waits for
        // materials and completes as soon as they are in stock.
        if (productionProgress >= Production.ProductionTime && _materialsConsumer.HasMaterials())
        {
            _materialsConsumer.Consume();
            productionProgress = 0f;
            ResourcesManager.AddGoods(Production.Type, Production.Amount);
            productionIcon.ShowIcon();
        }
    }

    public float GetProductionValue ()
    {
        // Share of the cycle done: 2 of a ProductionTime of 8 gives 0.25.
        return (productionProgress == 0) ? 0 : productionProgress / Production.ProductionTime;
    }
}

[System.Serializable]
public class GoodsToProduce : Goods
{
    public float ProductionTime;
}
