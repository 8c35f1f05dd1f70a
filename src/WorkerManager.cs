/*
 * Assigns and removes workers for CurrentWorkplace, and opens or closes the panels for a
 * workplace. AddWorker and RemoveWorker share a 0.5 second cooldown against repeated clicks and
 * always refresh the workers count. ForceAddWorker assigns an unemployed citizen to any given
 * workplace without the cooldown.
 */
using System.Collections;
using UnityEngine;

public class WorkerManager : MonoBehaviour
{
    public static WorkerManager Shared;
    
    public Workplace CurrentWorkplace;

    /// <summary>
    /// True for 0.5 s after an add or remove attempt; further attempts in that window do nothing.
    /// </summary>
    private bool _inCooldown;
    
    void Awake()
    {
        if (Shared != null)
        {
            Destroy(this.gameObject);
            return;
        }
        Shared = this;
    }

    IEnumerator ClickCooldown()
    {
        _inCooldown = true;
        yield return new WaitForSeconds(0.5f);
        _inCooldown = false;
    }

    public void AddWorker()
    {
        if (CurrentWorkplace != null && !_inCooldown)
        {
            // The cooldown starts before the citizen lookup, so a failed attempt also blocks the
            // next one for 0.5 s.
            StartCoroutine(ClickCooldown());
            var citizen = CitizenManager.GetUnenployedCitizen();
            if (citizen != null)
            {
                CurrentWorkplace.AddWorker(citizen);
                CitizenManager.Shared.UpdateLabels();
            }
            else
            {
                WarningPanel.ShowMessage("WARNING_NO_POPULATION");
            }

        }
        // Runs even when the attempt was skipped.
        WorkersPanel.Shared.UpdateWorkersCount();
    }

    public void RemoveWorker()
    {
        if (CurrentWorkplace != null && !_inCooldown)
        {
            StartCoroutine(ClickCooldown());
            var citizen = CurrentWorkplace.RemoveWorker();
            // The citizen returned by the workplace goes straight to FireCitizen.
            CitizenManager.FireCitizen(citizen);

        }
        WorkersPanel.Shared.UpdateWorkersCount();
    }

    public Citizen ForceAddWorker(Workplace workplace)
    {
        var citizen = CitizenManager.GetUnenployedCitizen();
        if (citizen == null)
        {
            // Null tells the caller that no unemployed citizen was available.
            return null;
        }

        // The citizen is placed at the workplace before being added to it.
        citizen.transform.position = workplace.transform.position;
        workplace.AddWorker(citizen);
        CitizenManager.Shared.UpdateLabels();
        return citizen;
    }

    /// <summary>
    /// The workers panel opens for any non-null workplace. False comes back for null, or for a type
    /// with no specific panel, in which case only the workers panel is open.
    /// </summary>
    public bool OpenPanels(Workplace workplace)
    {
        //ROW: WORKERS AND WORKPLACE
        if (workplace == null)
        {
            return false;
        }

        WorkersPanel.Shared.OpenPanel(workplace);

        //ROW: SPECIFIC WORKPLACE PANEL
        switch (workplace.WorkplaceType)
        {
            case WorkplaceType.GoodsProducer:
                GoodsProducerPanel.Shared.OpenPanel(workplace.GetComponent<GoodsProducer>());
                return true;
            case WorkplaceType.MaterialProducer:
                MaterialsProducerPanel.Shared.OpenPanel(workplace.GetComponent<MaterialsProducer>());
                return true;
            case WorkplaceType.Extractor:
                ExtratorPanel.Shared.OpenPanel(workplace.GetComponent<Extractor>());
                return true;
            case WorkplaceType.Monolith:
                MonolithPanel.Shared.OpenPanel(workplace.GetComponent<Monolith>());
                return true;
        }
        return false;
    }

    /// <summary>
    /// The workers panel always closes first; the result is false when the type has no specific
    /// panel.
    /// </summary>
    public bool ClosePanels(Workplace workplace)
    {
        //ROW: WORKERS
        WorkersPanel.Shared.ClosePanel();

        //ROW: SPECIFIC WORKPLACE PANEL
        switch (workplace.WorkplaceType)
        {
            case WorkplaceType.GoodsProducer:
                GoodsProducerPanel.Shared.ClosePanel();
                return true;
            case WorkplaceType.MaterialProducer:
                MaterialsProducerPanel.Shared.ClosePanel();
                return true;
            case WorkplaceType.Extractor:
                ExtratorPanel.Shared.ClosePanel();
                return true;
            case WorkplaceType.Monolith:
                MonolithPanel.Shared.ClosePanel();
                return true;
        }
        return false;
    }
}
