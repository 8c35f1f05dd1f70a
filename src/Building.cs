/*
 * Tracks one placed building's life in the world through its pool item. On each spawn it clears
 * the abandoned flag, assigns a unique ID once, charges its yellow upkeep and marks a 5 by 5 block
 * of tiles. On each despawn it frees those tiles and refunds the upkeep, unless abandonment
 * already refunded it. Update watches the public Abandoned flag and fires the abandon callback
 * when it turns true. Other components hook OnDestroyDelegate, which DestroyBuilding fires before
 * it clears save data and despawns. The Setup methods build the localized production and cost
 * text.
 */
using UnityEngine;

public class Building : MonoBehaviour
{
    public delegate void OnAbandoned ();
    public delegate void OnDestroyed ();

	public BuildingType Type = BuildingType.Scenario;
	public string BuildingName;
	public PoolItem PoolItem { get { return _poolItem; } }
	/// <summary>
	/// Point two units against the transform's right axis and half a unit up; for a building at
	/// (10, 0, 5) with an unrotated transform this gives (8, 0.5, 5).
	/// </summary>
	public Vector3 Door {

		get { 

			return transform.position - transform.right * 2f + new Vector3(0,0.5f,0);

		}
			
	}
	/// <summary>
	/// Set from outside; Update compares it with _abandonedStatus to notice a change.
	/// </summary>
	public bool Abandoned;
    public OnAbandoned OnAbandonedDelegate;
    public OnDestroyed OnDestroyDelegate;
    public Animator Animator { get { return _animator; } }
    public Warning Warnings { get { return _warning; } }
    public string ProductionDescription { get { return _productionDescription; } }
    public string CostDescription { get { return _costDescription; } }
    public bool Setuped { get { return _setuped; } }
    public int GreenValue;
    public int YellowValue;
    public int GreyValue;
    public int UniqueID { get { return _uniqueID; } }
    public int YellowExpense;

    private PoolItem _poolItem;
    /// <summary>
    /// Last Abandoned value seen by Update; ResetBuilding and AddBuildingToWorld keep it equal to
    /// Abandoned, so a spawn doesn't count as a change.
    /// </summary>
    private bool _abandonedStatus = false;
    private Animator _animator;
    private Warning _warning;
    private string _productionDescription = string.Empty;
    private string _costDescription = string.Empty;
    private bool _setuped = false;
    /// <summary>
    /// Below zero means no ID yet; OnBuildingSpawn takes one only then, so a pooled instance keeps
    /// its ID across reuse.
    /// </summary>
    private int _uniqueID = -1;

    void Awake ()
	{
        _animator = transform.GetComponent<Animator>();
        _poolItem = transform.GetComponent<PoolItem>();
        // These despawn handlers undo what OnBuildingSpawn does, so each spawn and despawn cycle
        // adds and then removes the building's tiles and upkeep.
        _poolItem.OnDespawnDelegate += RemoveBuildingFromWorld;
        _poolItem.OnDespawnDelegate += RemoveYellowExpense;
        _poolItem.OnSpawnDelegate += OnBuildingSpawn;

        // The Warnings child is optional here; without one, Warnings stays null.
        _warning = (transform.FindChild("Warnings") == null) ? null : transform.FindChild("Warnings").GetComponent<Warning>();
    }

    void Update ()
    {
        // Acts only when the flag changes, so the refund and callback run once per switch;
        // switching back to false charges no upkeep again.
        if(_abandonedStatus != Abandoned)
        {
            _abandonedStatus = Abandoned;

            if(Abandoned)
            {
                // Returns the upkeep charged as -YellowExpense on spawn: 4 charged, then 4 given
                // back, so an abandoned building costs nothing.
                ResourcesManager.SetYellowExpense(YellowExpense);

                if(OnAbandonedDelegate != null)
                {
                    OnAbandonedDelegate();
                }
            }
        }
    }

    private void OnBuildingSpawn ()
    {
        // Clears the abandoned flag so a pooled instance starts as not abandoned on this spawn; it
        // is kept through the despawn, so the upkeep refunded on abandoning isn't refunded again.
        ResetBuilding();

        if(_uniqueID < 0)
        {
            _uniqueID = UniqueIDSystem.GetID();
        }

        // Upkeep is charged before the tiles are claimed; the despawn handlers set in Awake
        // reverse both.
        SetupYellowExpense();
        AddBuildingToWorld();
    }

	/// <summary>
	/// Marks the building as set up and writes its output line. Workshops name the item by the
	/// given key, and other types always show yellow; production 5 gives "5 &lt;localized name&gt;
	/// / min".
	/// </summary>
	public void SetupDefinition (int production, string type)
	{
        _setuped = true;

        if(Type == BuildingType.Workshop)
        {
            _productionDescription = production.ToString() + " " + LanguageLoader.GetString(type) + " / min";
        }
        else
        {
            _productionDescription = production.ToString() + " " + LanguageLoader.GetString("STRING_YELLOW") + " / min";
        }
	}

    public void SetupCostDefinition (MaterialsConsumer materialsConsumer)
    {
        // Each overload rebuilds the text from empty. It starts with the upkeep shown negated, so
        // YellowExpense 3 reads as -3, and leaves that line out when the upkeep is zero.
        _costDescription = string.Empty;

        if(YellowExpense != 0)
        {
            _costDescription += (YellowExpense * -1).ToString() + " " + LanguageLoader.GetString("STRING_YELLOW") + " / min";
        }

        // Index i is taken as the MaterialType value; only positive demands get a line.
        for(int i = 0; i < materialsConsumer.MaterialsDemands.Length; i++)
        {
            if(materialsConsumer.MaterialsDemands[i] > 0)
            {
                _costDescription += "\n";
                _costDescription += materialsConsumer.MaterialsDemands[i] + " " + LanguageLoader.GetString(RawMaterial.ConvertToString((MaterialType)i)) + " / min";
            }
        }
    }

    public void SetupCostDefinition (GoodsConsumer goodsConsumer)
    {
        _costDescription = string.Empty;

        if(YellowExpense != 0)
        {
            _costDescription += (YellowExpense * -1).ToString() + " " + LanguageLoader.GetString("STRING_YELLOW") + " / min";
        }

        // Only the first level's goods demands are listed, whatever level the residence has.
        for(int i = 0; i < goodsConsumer.Demands[0].GoodsDemands.Length; i++)
        {
            if(goodsConsumer.Demands[0].GoodsDemands[i] > 0)
            {
                // A line break only separates a good from the lines before it.
                if (_costDescription != string.Empty)
                {
                    _costDescription += "\n";
                }

                _costDescription += goodsConsumer.Demands[0].GoodsDemands[i] + " " + LanguageLoader.GetString(Goods.ConvertToString((GoodsType)i)) + " / min";
            }
        }
    }

    /// <summary>
    /// Used for buildings with no material or goods input, so the text is at most the upkeep line.
    /// </summary>
    public void SetupCostDefinition ()
    {
        _costDescription = string.Empty;

        if(YellowExpense != 0)
        {
            _costDescription += (YellowExpense * -1).ToString() + " " + LanguageLoader.GetString("STRING_YELLOW") + " / min";
        }
    }

    public void DestroyBuilding ()
    {
        // Callbacks run first, while the building is still registered and in place, so listeners
        // such as workplaces and residences can release their workers and resources.
        if(OnDestroyDelegate != null)
        {
            OnDestroyDelegate();
        }

        // Clears the selection state and restores the mesh scale, so a pooled instance comes back
        // at normal size.
        Animator.SetBool("Selected", false);
        Transform tempTrans = this.transform.FindChild("Mesh");

        if(tempTrans != null)
        {
            tempTrans.localScale = new Vector3(1, 1, 1);
        }

        PlayerDataManager.Shared.RemoveBuildingData(this);
        RemoveBuildingFromWorld();
        // Despawn also fires the pool's despawn handlers, which refund the upkeep unless the
        // building is abandoned.
        _poolItem.Despawn();
    }

    private void AddBuildingToWorld ()
    {
        StructuresManager.SubscribeBuilding(this);

        // Covers every tile from two below to two above the position on x and z, ends included and
        // clamped to the world; a full footprint is 5 by 5, and at x = 1.0 the range is 0 to 3.
        // The int cast truncates positions.
        int _minX = (transform.position.x - 2 >= 0) ? (int)transform.position.x - 2 : 0;
        int _maxX = (transform.position.x + 2 <= WorldManager.Shared.WorldWidth) ? (int)transform.position.x + 2 : WorldManager.Shared.WorldWidth;
        int _minY = (transform.position.z - 2 >= 0) ? (int)transform.position.z - 2 : 0;
        int _maxY = (transform.position.z + 2 <= WorldManager.Shared.WorldHeight) ? (int)transform.position.z + 2 : WorldManager.Shared.WorldHeight;

        for (int x = _minX; x <= _maxX; x++)
        {
            for (int y = _minY; y <= _maxY; y++)
            {
                WorldManager.Shared.SetWorldData(x, y, TileType.Building);
            }
        }

        // Syncs the tracked value so Update sees no change right after a spawn.
        _abandonedStatus = Abandoned;
    }

    private void RemoveBuildingFromWorld ()
    {
        // Uses the same bounds as AddBuildingToWorld, so the same tiles are released.
        int _minX = (transform.position.x - 2 >= 0) ? (int)transform.position.x - 2 : 0;
        int _maxX = (transform.position.x + 2 <= WorldManager.Shared.WorldWidth) ? (int)transform.position.x + 2 : WorldManager.Shared.WorldWidth;
        int _minY = (transform.position.z - 2 >= 0) ? (int)transform.position.z - 2 : 0;
        int _maxY = (transform.position.z + 2 <= WorldManager.Shared.WorldHeight) ? (int)transform.position.z + 2 : WorldManager.Shared.WorldHeight;

        for (int x = _minX; x <= _maxX; x++)
        {
            for (int y = _minY; y <= _maxY; y++)
            {
                WorldManager.Shared.RemoveWorldDataStatus(x, y);
            }
        }

        StructuresManager.UnsubscribeBuilding(this);
    }

    private void ResetBuilding ()
    {
        Abandoned = false;
        _abandonedStatus = false;
    }

    private void SetupYellowExpense ()
    {
        ResourcesManager.SetYellowExpense(-YellowExpense);
    }

    /// <summary>
    /// No refund for an abandoned building, because Update already returned the upkeep when it was
    /// abandoned.
    /// </summary>
    private void RemoveYellowExpense ()
    {
        if(!Abandoned)
        {
            ResourcesManager.SetYellowExpense(YellowExpense);
        }
    }
}
