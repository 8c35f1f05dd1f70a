using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Tracks the citizens assigned to a building (workers) and the subset currently inside working
/// (onWork); onWork should only ever hold members of workers.
/// </summary>
public class Workplace : MonoBehaviour 
{
	public WorkplaceType WorkplaceType;
	public int MaxWorkers;

	protected float productionProgress;
	protected Building building;
	protected ProductionIcon productionIcon;

	private bool _isWorking;
	private Animator _animator;
	private ParticleControl _particleControl;

	protected List<Citizen> workers = new List<Citizen>();
	protected List<Citizen> onWork = new List<Citizen>();

	public float ProductionProgress { get { return productionProgress; } }
	public bool IsWorking 
	{
		get 
		{
			// Residences count as always working, so their animation and particles stay on
			// regardless of occupancy.
			if (WorkplaceType == WorkplaceType.Residence) 
			{
				return true;
			}
			return onWork != null && onWork.Count > 0;
		}
	}
	public int WorkersCount { get { return workers == null ? 0 : workers.Count; } }
	public List<Citizen> CurrentWorkers { get { return onWork; } }
	public Building Building { get { return building; } }
	public bool MaxProduction { get; set; }

	/// <summary>
	/// Expects a child named "Mesh"; FindChild returns null without it and the GetComponent call on
	/// the next line would throw.
	/// </summary>
	protected void SetupWorkplace (WorkplaceType workplaceType) 
	{
		this.WorkplaceType = workplaceType;

		Transform mesh = transform.FindChild ("Mesh");
		_animator = mesh.GetComponent<Animator> ();
		_particleControl = mesh.GetComponent<ParticleControl> ();

		building = GetComponent<Building> ();

		// The production icon child is optional, so productionIcon may stay null.
		Transform icons = transform.FindChild ("ProductionIcons");
		if (icons != null) 
		{
			productionIcon = icons.GetComponent<ProductionIcon> ();
		}
	}

	public void SetProductionValue (float value) 
	{
		productionProgress = value;
	}

	/// <summary>
	/// Add a worker in a workplace
	/// </summary>
	/// <param name="citizen">Citizen to be added in this place position</param>
	public void AddWorker (Citizen citizen) 
	{
		if (citizen == null) 
		{
			return;
		}
		
		if (workers == null) 
		{
			workers = new List<Citizen> (MaxWorkers);
		}
		
		// A full workplace silently ignores the new citizen; the citizen's Workplace is left
		// unchanged.
		if (workers.Count == MaxWorkers) 
		{
			return;
		}

		citizen.Workplace = this;
		workers.Add (citizen);

		// Single-worker places never reach MaxProduction; with MaxWorkers 3, the third hire turns
		// it on.
		if (MaxWorkers > 1 && workers.Count >= MaxWorkers) 
		{
			MaxProduction = true;
		}

		// Persists the new headcount under the building's UniqueID so a loaded game restores it.
		PlayerDataManager.Shared.Data.SetWorkersAtWorkplace (building.UniqueID, workers.Count);

	}

	/// <summary>
	/// Removes the worker.
	/// </summary>
	/// <returns>The removed worker, or <c>null</c> if there was none.</returns>
	public Citizen RemoveWorker () 
	{
		Citizen citizen = null;
		if (workers.Count > 0) 
		{
			citizen = workers [0];
			RemoveWorker (citizen);
			MaxProduction = false;
		} 
		else 
		{
			WarningPanel.ShowMessage ("WARNING_NO_WORKER");
		}
		return citizen;
	}

	protected void CalculateProductionProgress () 
	{
		// Full staff advances production 1.5 times faster: 1.5 seconds of progress per real second
		// instead of 1.
		if (MaxProduction) 
		{
			productionProgress += Time.deltaTime * 1.5f;
		} 
		else 
		{
			productionProgress += Time.deltaTime;
		}
	}

	/// <summary>
	/// Remove a worker from this workplace, dismissing from the job and setting its workplace to null.
	/// </summary>
	/// <param name="citizen">Citizen object to be removed.</param>
	public void RemoveWorker (Citizen citizen) 
	{
		// Takes the citizen off the active shift first so onWork never keeps someone who is no
		// longer a worker.
		if (workers.Count > 0 && workers.Contains (citizen)) 
		{	
			ExitFromWork (citizen);

			citizen.Workplace = null;
			workers.Remove (citizen);
			MaxProduction = false;

			PlayerDataManager.Shared.Data.SetWorkersAtWorkplace (building.UniqueID, workers.Count);
		}
	}

	/// <summary>
	/// Unlike RemoveWorker, this also hands the citizen to CitizenManager.FireCitizen.
	/// </summary>
	public void ForceRemoveWorker (Citizen citizen) 
	{
		RemoveWorker (citizen);
		CitizenManager.FireCitizen (citizen);
	}

	/// <summary>
	/// This function puts a citizen to work. 
	/// </summary>
	/// <param name="citizen">Citizen that will go to the job</param>
	public bool GoToWork (Citizen citizen) 
	{
		// Rejects strangers and citizens already inside, so the pop sound plays once per entry.
		if (!workers.Contains (citizen) || onWork.Contains (citizen)) 
		{
			return false;
		}
		
		SoundEffectsManager.Shared.PlaySound (AudioClipName.PopIn);
		onWork.Add (citizen);
		return true;
	}

	/// <summary>
	/// This function removes the citizen from its job.
	/// </summary>
	/// <param name="citizen">Citizen to be removed from the job</param>
	public bool ExitFromWork (Citizen citizen) 
	{
		if (!workers.Contains (citizen) || !onWork.Contains (citizen)) 
		{
			return false;
		}

		SoundEffectsManager.Shared.PlaySound (AudioClipName.PopOut);
		onWork.Remove (citizen);

		return true;
	}

	protected void ResetWorkplace () 
	{
		if (workers != null && workers.Count > 0) 
		{
			// Iterates backwards because ForceRemoveWorker shrinks the list during the loop.
			for (int i = workers.Count - 1; i >= 0; i--) 
			{
				ForceRemoveWorker (workers [i]);
			}
		}

		if (workers != null) 
		{
			workers.Clear ();
			onWork.Clear ();
		}
	}
	
	/// <summary>
	/// Only reacts on a change of IsWorking, so animator and particles are not re-triggered every
	/// frame.
	/// </summary>
	protected virtual void CheckWorkStatus () 
	{
		if (IsWorking != _isWorking) 
		{
			_isWorking = IsWorking;

			if (_particleControl != null) 
			{
				_particleControl.SetParticleSystem (_isWorking);
			}

			if (_animator != null) 
			{
				_animator.SetBool ("Working", _isWorking);
			}
		}
	}
}
