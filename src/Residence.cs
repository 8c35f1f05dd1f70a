/*
 * Ties a residence to its building, goods consumer and citizens. Awake makes it the consumer's
 * owner and hooks pool spawn to create Level + 1 citizens and join the tax list, and despawn to
 * leave that list. The consumer sets CanUpgrade, which also drives the warning icon. Upgrade and
 * ForceUpgrade raise Level and pass it to the builder manager. Destroying the building releases
 * the citizens from work, despawns them and sets the level back to 1.
 */
using UnityEngine;
using System.Collections.Generic;

public class Residence : MonoBehaviour
{
    public Vector3 Door {

        get { 

            return _building.Door;

        }

    }
    public Building Building { get { return _building; } }
    public int YellowProduction = 10;
    public int Level = 1;
    public float PopularityPoints;
    public GoodsConsumer Consumer { get { return _goodsConsumer; } }
    public Transform[] CitizensSpawnPoint;
    public float Progress { get { return _progress; } set { _progress = value; } }
    /// <summary>
    /// The setter updates the upgrade icon on every set, even when the value is the same.
    /// </summary>
    public bool CanUpgrade { get { return _canUpgrade; } set { _warning.SetUpgrade(value);  _canUpgrade = value; } }
    public GameObject[] ResidencesMesh;
    
    private Warning _warning;
    private GoodsConsumer _goodsConsumer;
	private Building _building;
    private List<Citizen> _citizens;
    private bool _canUpgrade;
    private float _progress = 0f;

    void Awake()
    {
        SetupResidence();

        PoolItem _poolItem = transform.GetComponent<PoolItem>();
        _poolItem.OnSpawnDelegate += SpawnCitizens;
        _poolItem.OnSpawnDelegate += SetupYellowProduction;
        _poolItem.OnDespawnDelegate += RemoveYellowProduction;
    }

    public void SetupResidence ()
    {
        _citizens = new List<Citizen>();
        _goodsConsumer = transform.GetComponent<GoodsConsumer>();
        _goodsConsumer.Owner = this;
        _building = transform.GetComponent<Building>();
        _building.OnDestroyDelegate += OnDestroyResidence;
        _building.Type = BuildingType.Residence;

        _warning = transform.FindChild("Warnings").GetComponent<Warning>();
    }

    public void Upgrade ()
    {
        if(GameManager.Shared == null || !GameManager.IsRunning)
        {
            return;
        }
        
        if(!CanUpgrade)
        {
            return;
        }
        
        ResidencePanel.Shared.ClosePanel();
        // Cleared first so the next consumption cycle must earn the next upgrade.
        CanUpgrade = false;
        Level += 1;
        _building.Animator.SetTrigger("UpgradeResidence");
        SoundEffectsManager.Shared.PlaySound(AudioClipName.GrowReady);
        InputManager.Shared.DelayedFreeTouch();
        BuilderManager.Shared.VillageLevel = Level;
        BuilderManager.Shared.SetVillageLevel(true);
    }

    /// <summary>
    /// Sets the level directly; unlike Upgrade it skips the game-running and CanUpgrade checks, the
    /// animation and the sound, and swaps the mesh at once.
    /// </summary>
    public void ForceUpgrade (int level)
    {
        CanUpgrade = false;
        Level = level;
        BuilderManager.Shared.VillageLevel = Level;
        BuilderManager.Shared.SetVillageLevel(false);
        ChangeResidenceMesh();
    }

    public void ChangeResidenceMesh ()
    {
        int _index = Level;

        // Levels 1 to 3 show meshes 0 to 2, and level 4 or higher falls back to mesh 0.
        _index = (_index < 4) ? _index - 1 : 0;

        for (int i = 0; i < ResidencesMesh.Length; i++)
        {
            ResidencesMesh[i].SetActive(i == _index);
        }
    }

    private void SpawnCitizens ()
    {
        // Level 2 spawns 3 citizens at spawn points 0 to 2, so CitizensSpawnPoint needs at least
        // Level + 1 entries.
        for (int i = 0, citizensNumber = Level + 1; i < citizensNumber; i++)
        {
            var citizen = CitizenManager.GetNewCitizen(CitizensSpawnPoint[i].position);
            citizen.Residence = this;
            _citizens.Add(citizen);
        }
    }

    private void SetupYellowProduction ()
    {
        ResourcesManager.SubscribeResidenceForTaxes(this);
    }

    private void RemoveYellowProduction ()
    {
        ResourcesManager.UnsubscribeResidenceForTaxes(this);
    }

    public void Abandon ()
    {

    }

    private void OnDestroyResidence ()
    {
        if (_citizens != null && _citizens.Count > 0)
        {
            // Walks backwards because RemoveAt shifts the later items.
            for (int i = _citizens.Count - 1; i >= 0; i--)
            {
                if(_citizens[i].Workplace != null)
                {
                    _citizens[i].Workplace.RemoveWorker(_citizens[i]);
                }
                
                _citizens[i].Residence = null;
                _citizens[i].Despawn();
                _citizens.RemoveAt(i);
            }
        }

        // A reused pooled residence starts again at level 1 and spawns 2 citizens.
        Level = 1;
    }
}
