/*
 * Tracks which building the player's cube rests on and drives selection from it. Each frame while
 * the game runs and the cube's Movement has finished, Update compares the building under the cube
 * with CurrentBuilding. On a change it deselects the old building and selects the new one.
 * Selecting flags the building's Animator, shows the delete button and opens either the workplace
 * panels or the residence panel; deselecting undoes all of these.
 */
using UnityEngine;

/// <summary>
/// The player's cube. When it comes to rest on a building's tiles it selects that building and opens
/// its panels; moving off, or destroying it, undoes the selection.
/// </summary>
public class Player : MonoBehaviour
{
    public static Player Shared;
    public static PlayerMovement PlayerMovement;

    public Building CurrentBuilding;

    public Animator Animator { get { return _animator; } }

    private Animator _animator;
    private Movement _movement;

    void Awake()
    {
        if (Shared != null)
        {
            Destroy(gameObject);
            return;
        }
        Shared = this;

        _animator = transform.GetComponent<Animator>();
        _movement = transform.GetComponent<Movement>();
        PlayerMovement = transform.GetComponent<PlayerMovement>();
    }

    void Update()
    {
        // While the cube rolls, the selection stays as it was, and it is checked again only once
        // the movement has finished.
        if (!GameManager.IsRunning || !_movement.Finished)
        {
            return;
        }

        Building building = GetBuildingUnderPlayer();
        if (building != CurrentBuilding)
        {
            Deselect();
            if (building != null)
            {
                Select(building);
            }
        }
    }

    public void DestroyBuilding()
    {
        // Held before Deselect, which nulls CurrentBuilding. CurrentBuilding must not be null
        // here, and the panels close before the building is destroyed.
        Building building = CurrentBuilding;
        Deselect();
        building.DestroyBuilding();
    }

    private Building GetBuildingUnderPlayer()
    {
        var buildings = StructuresManager.Shared.GetBuildingList();
        if (buildings == null)
        {
            return null;
        }

        // A building covers the tiles up to two units from its position.
        foreach (Building building in buildings)
        {
            // The first building in the list within 2 units on both x and z wins. For example, a
            // building at (4,0,6) is found from (6,0,4), but not from (8,0,6).
            if (Mathf.Abs(building.transform.position.x - transform.position.x) <= 2f &&
                Mathf.Abs(building.transform.position.z - transform.position.z) <= 2f)
            {
                return building;
            }
        }
        return null;
    }

    private void Select(Building building)
    {
        CurrentBuilding = building;
        building.Animator.SetBool("Selected", true);
        DeleteBuildingButton.Shared.ShowButton();

        Workplace workplace = building.GetComponent<Workplace>();
        Residence residence = building.GetComponent<Residence>();
        if (workplace != null)
        {
            WorkerManager.Shared.CurrentWorkplace = workplace;
            WorkerManager.Shared.OpenPanels(workplace);
        }
        else if (residence != null)
        {
            ResidencePanel.Shared.OpenPanel(residence);
        }
    }

    private void Deselect()
    {
        if (CurrentBuilding != null)
        {
            CurrentBuilding.Animator.SetBool("Selected", false);
            DeleteBuildingButton.Shared.HideButton();
            ResidencePanel.Shared.ClosePanel();

            // The workplace panels close only if a workplace was selected, while the residence
            // panel above is closed every time.
            if (WorkerManager.Shared.CurrentWorkplace != null)
            {
                WorkerManager.Shared.ClosePanels(WorkerManager.Shared.CurrentWorkplace);
                WorkerManager.Shared.CurrentWorkplace = null;
            }
        }
        CurrentBuilding = null;
    }
}
