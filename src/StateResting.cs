/*
 * Hides the citizen's mesh and adds 2 stamina per full second until MaxStamina is reached, then
 * returns to idle; from 0 to a max of 340 takes 170 seconds. On exit, the citizen is placed at its
 * residence door and shown again.
 */
using UnityEngine;

public class StateResting : State 
{

	private Citizen _citizen;
	private float _elapsedTime;
	
	public StateResting (GameObject gameObject) : base (gameObject) 
	{
		_citizen = gameObject.GetComponent<Citizen> ();
	}

	public override void Enter () 
	{
		_elapsedTime = 0f;
		gameObject.transform.FindChild ("Mesh").gameObject.SetActive (false);
	}

	public override State Update () 
	{	
		_elapsedTime += Time.deltaTime;
		if (_elapsedTime >= 1.0f) 
		{
			_elapsedTime = 0f;
			_citizen.Stamina += 2;
			if (_citizen.Stamina >= _citizen.MaxStamina) 
			{	
				_citizen.Stamina = _citizen.MaxStamina;
				return new StateIdle (gameObject);
			}
		}
		return this;
	}

	public override void Exit () 
	{
		_citizen.transform.position = _citizen.Residence.Door;
		gameObject.transform.FindChild ("Mesh").gameObject.SetActive (true);
	}
}
