/*
 * Produces raw materials from nothing but time while the game runs and the workplace reports it is
 * working. Every ProductionTime seconds it adds Amount of its material to the stock and flashes
 * the production icon. Destroying the building resets progress and the workplace.
 */
using UnityEngine;

public class MaterialsProducer : Workplace
{
    public RawMaterialToProduce Production;

    void Awake()
    {
        SetupMaterialsProducer();
        building.OnDestroyDelegate += OnBuildingDestroy;
    }

    public void SetupMaterialsProducer()
    {
        SetupWorkplace(WorkplaceType.MaterialProducer);

        building.Type = BuildingType.Workshop;
        productionIcon.SetupProductionIcon(Production);
    }

    void Update()
    {
        if (GameManager.Shared == null || !GameManager.IsRunning)
        {
            return;
        }

        if (IsWorking)
        {
            DoProduction();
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

    private void OnBuildingDestroy ()
    {
        productionProgress = 0f;
        ResetWorkplace();
    }

    private void DoProduction ()
    {
        CalculateProductionProgress();

        // There is no input check here, unlike GoodsProducer; reaching the time alone pays out.
        if (productionProgress >= Production.ProductionTime)
        {
            productionProgress = 0f;
            ResourcesManager.AddRawMaterial(Production.Type, Production.Amount);
            productionIcon.ShowIcon();
        }
    }

    public float GetProductionValue ()
    {
        // Share of the cycle done: 1.5 of a ProductionTime of 3 gives 0.5.
        return (productionProgress == 0) ? 0 : productionProgress / Production.ProductionTime;
    }
}

[System.Serializable]
public class RawMaterialToProduce : RawMaterial
{
    public float ProductionTime;
}
