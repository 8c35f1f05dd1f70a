/*
 * Holds a citizen's stamina, home and job and ties them to pooling. Each spawn copies the current
 * Stamina into MaxStamina and shows the Mesh child. GoAway and Despawn both drop the citizen from
 * CitizenManager before returning it to the pool, and only Despawn clears its home and job.
 */
using UnityEngine;

public class Citizen : MonoBehaviour 
{
	public int Stamina = 340;
	public Residence Residence;
	public Workplace Workplace;
	public Movement MovementComponent;

	private int _maxStamina;
	
	private PoolItem _poolItem;

	public int MaxStamina { get { return _maxStamina; } }

	void Awake () 
	{
		MovementComponent = transform.GetComponent<Movement> ();
		_poolItem = transform.GetComponent<PoolItem> ();
		_poolItem.OnSpawnDelegate += Reset;
	}

	public void GoAway () 
	{
		CitizenManager.Shared.ActiveCitizens.Remove (this);
		_poolItem.Despawn ();
	}

	public void Reset () 
	{
		_maxStamina = Stamina;
		transform.FindChild ("Mesh").gameObject.SetActive (true);
	}
	
	public void Despawn () 
	{	
		CitizenManager.Shared.RemoveCitizen (this);
		Residence = null;
		Workplace = null;
		_poolItem.Despawn ();
	}
}
