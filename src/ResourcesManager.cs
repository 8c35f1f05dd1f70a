/*
 * Holds the player's three resources, five raw materials and five goods as integer arrays indexed
 * by their enum values, and pays a periodic tax. Residences subscribe to be counted. Every
 * TimeToProcessTaxes seconds, Update calls ProcessTaxes, which adds their production weighted by
 * level, plus the running expense, to the Yellow resource. Every stock change hands the whole
 * array to PlayerDataManager, and resource changes also refresh the panel label. Withdrawals never
 * take more than is in stock and return the amount actually taken.
 */
using UnityEngine;
using System.Collections.Generic;

public class ResourcesManager : MonoBehaviour
{
    public static ResourcesManager Shared;
    public ResourcesPanel ResourcesPanel;
    /// <summary>
    /// Seconds between tax payouts.
    /// </summary>
    public float TimeToProcessTaxes = 3600;
    public Pool PoolOfTrees;
    public Pool PoolOfStones;
    public Color PositiveValueColor;
    public Color NegativeValueColor;
    public int[] CurrentRawMaterial = new int[5];
    public int[] CurrentGoods = new int[5];

    /// <summary>
    /// Running total of upkeep: negative bookings lower the tax payout and positive ones raise it
    /// back.
    /// </summary>
    private int _yellowExpense;
    private float _elapsedTaxesTime;
    private List<Residence> _residences;

    /// <summary>
    /// Starting stock of 1500 for each of the three resource types, indexed by ResourceType.
    /// </summary>
    public int[] _currentResources = new[] { 1500, 1500, 1500 };
    /// <summary>
    /// Net tax per cycle, which can be negative: incoming 40 with an expense of -55 gives -15, and
    /// AddResource subtracts that from Yellow.
    /// </summary>
    public int YellowBalance
    {
        get
        {
            return YellowIncoming + _yellowExpense;
        }
    }
    public int[] CurrentResources
    {
        get
        {
            return _currentResources;
        }
    }

    /// <summary>
    /// Sums YellowProduction times Level over the subscribed residences: production 5 at level 2
    /// plus 3 at level 1 gives 13.
    /// </summary>
    public int YellowIncoming
    {
        get
        {
            int result = 0;
            for (int i = 0; i < _residences.Count; i++)
            {
                result += _residences[i].YellowProduction*_residences[i].Level;
            }
            return result;
        }
    }

    /// <summary>
    /// Fraction of the current tax cycle elapsed: 900 s into a 3600 s cycle gives 0.25.
    /// </summary>
    public float YellowCurrentProduction
    {
        get
        {
            return (_elapsedTaxesTime/TimeToProcessTaxes);
        }
    }

    void Awake()
    {
        if (Shared != null)
        {
            Destroy(this.gameObject);
            return;
        }
        Shared = this;
        // The list is created here, so the static subscribe calls need this Awake to have run.
        _residences = new List<Residence>();
    }


    // Use this for initialization
    void Start()
    {
        // Refreshes the labels for ResourceType values 0 to 2, matching the three entries of
        // _currentResources.
        for (int i = 0; i < 3; i++)
        {
            UpdateResourceLabel((ResourceType) i);
        }
    }

    // Update is called once per frame
    void Update()
    {
        _elapsedTaxesTime += Time.deltaTime;
        if (_elapsedTaxesTime >= TimeToProcessTaxes)
        {
            // Restarting from 0 drops the overshoot of the frame that crossed the limit.
            _elapsedTaxesTime = 0;
            ProcessTaxes();
        }
    }

    public static void SubscribeResidenceForTaxes(Residence residence)
    {
        // Duplicates are ignored, so a residence counts at most once in YellowIncoming.
        if (!Shared._residences.Contains(residence))
        {
            Shared._residences.Add(residence);
        }
    }

    public static void UnsubscribeResidenceForTaxes(Residence residence)
    {
        if (Shared._residences.Contains(residence))
        {
            Shared._residences.Remove(residence);
        }
    }

    /// <summary>
    /// Adds to the running expense rather than replacing it; upkeep is booked as a negative value
    /// and refunded with a positive one.
    /// </summary>
    public static void SetYellowExpense(int expense)
    {
        Shared._yellowExpense += expense;
    }

    void ProcessTaxes()
    {
        SoundEffectsManager.Shared.PlaySound(AudioClipName.Money);
        // The net balance is credited even when it is negative.
        AddResource(ResourceType.Yellow, YellowBalance);
    }


    public void UpdateResourceLabel(ResourceType resource)
    {
        ResourcesPanel.UpdateResourceLabel(resource, _currentResources[(int)resource]);
    }

    public static void AddResource(ResourceType resource, int amount)
    {
        Shared._currentResources[(int)resource] += amount;
        Shared.UpdateResourceLabel(resource);
        PlayerDataManager.Shared.CreateResourcesData(Shared.CurrentResources);
    }

    public static int GetResource(ResourceType resource, int amount)
    {
        // Takes at most what is in stock: with 100 held, asking for 150 returns 100 and leaves 0.
        int allowedAmount = Shared._currentResources[(int) resource] - amount >= 0 ? amount : Shared._currentResources[(int) resource];
        Shared._currentResources[(int)resource] -= allowedAmount;
        Shared.UpdateResourceLabel(resource);
        PlayerDataManager.Shared.CreateResourcesData(Shared.CurrentResources);
        return allowedAmount;
    }

    public static bool HasResource(ResourceType resource, int amount)
    {
        // True when the stock covers the amount, an exact match included.
        return Shared._currentResources[ (int) resource] - amount >= 0;
    }

    public static void AddRawMaterial(MaterialType materialType, int amount)
    {
        Shared.CurrentRawMaterial[(int)materialType] += amount;
        PlayerDataManager.Shared.CreateMaterialData(Shared.CurrentRawMaterial);
    }

    public static int GetRawMaterial(MaterialType materialType, int amount)
    {
        // Same clamping as GetResource: with 3 held, asking for 5 empties the slot and returns 3.
        if (HasMaterial(materialType, amount))
        {
            Shared.CurrentRawMaterial[(int)materialType] -= amount;
            PlayerDataManager.Shared.CreateMaterialData(Shared.CurrentRawMaterial);
            return amount;
        }

        amount = Shared.CurrentRawMaterial[(int)materialType];
        Shared.CurrentRawMaterial[(int)materialType] = 0;
        PlayerDataManager.Shared.CreateMaterialData(Shared.CurrentRawMaterial);
        return amount;
    }

    public static bool HasMaterial(MaterialType materialType, int amount)
    {
        return Shared.CurrentRawMaterial[(int) materialType] - amount >= 0;
    }

    public static void AddGoods(GoodsType goodsType, int amount)
    {
        Shared.CurrentGoods[(int)goodsType] += amount;
        PlayerDataManager.Shared.CreateGoodsData(Shared.CurrentGoods);
    }

    public static int GetGoods(GoodsType goodsType, int amount)
    {
        // Mirrors GetRawMaterial for goods: the full amount when available, otherwise whatever is
        // left.
        if (HasGoods(goodsType, amount))
        {
            Shared.CurrentGoods[(int)goodsType] -= amount;
            PlayerDataManager.Shared.CreateGoodsData(Shared.CurrentGoods);
            return amount;
        }

        amount = Shared.CurrentGoods[(int)goodsType];
        Shared.CurrentGoods[(int)goodsType] = 0;
        PlayerDataManager.Shared.CreateGoodsData(Shared.CurrentGoods);
        return amount;
    }

    public static bool HasGoods(GoodsType goodsType, int amount)
    {
        return Shared.CurrentGoods[(int)goodsType] - amount >= 0;
    }
}
