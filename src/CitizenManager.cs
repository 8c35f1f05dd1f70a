using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Spawns the citizens and their trails, keeps the living ones and shows the population and the
/// unemployed count.
/// </summary>
public class CitizenManager : MonoBehaviour
{
    public static CitizenManager Shared;
    public Pool CitizenPool;
    public Pool TrailPool;
    public Text LabelPopulation;
    public Text LabelUnemployed;
    public List<Citizen> ActiveCitizens = new List<Citizen>();

    void Awake()
    {
        if (Shared != null)
        {
            Destroy(gameObject);
            return;
        }
        Shared = this;
    }

    void Start()
    {
        UpdateLabels();
    }

    public static Citizen GetNewCitizen(Vector3 position)
    {
        Citizen citizen = Shared.CitizenPool.Spawn(position).GetComponent<Citizen>();
        Shared.ActiveCitizens.Add(citizen);
        Shared.UpdateLabels();
        return citizen;
    }

    public static Citizen GetUnenployedCitizen()
    {
        return Shared.ActiveCitizens.Find(c => c.Workplace == null);
    }

    public static Workplace GetCitizenWorkplace(GameObject citizen)
    {
        return citizen.GetComponent<Citizen>().Workplace;
    }

    /// <summary>
    /// The citizen loses its job; its brain takes it back to idle life.
    /// </summary>
    public static void FireCitizen(Citizen citizen)
    {
        if (citizen == null)
        {
            return;
        }

        citizen.Workplace = null;
        Shared.UpdateLabels();
    }

    public void RemoveCitizen(Citizen citizen)
    {
        ActiveCitizens.Remove(citizen);
        UpdateLabels();
    }

    public void UpdateLabels()
    {
        LabelPopulation.text = ActiveCitizens.Count.ToString();
        LabelUnemployed.text = ActiveCitizens.FindAll(c => c.Workplace == null).Count.ToString();
    }
}
