/*
 * Keeps a citizen inside its workplace. Enter hides the mesh and checks the citizen in with
 * GoToWork; Exit checks it out and places it at the building door. Only when the workplace has no
 * GoodsProducer does stamina drain, by 3 every 15 seconds, sending the citizen home at zero.
 * Losing the workplace returns it to idle.
 */
using UnityEngine;

public class StateWorking : State 
{

	private Citizen _citizen;
	private float _elapsedTime;
	private GoodsProducer _provider;

	public StateWorking (GameObject gameObject) : base (gameObject) 
	{	
		_citizen = gameObject.GetComponent<Citizen> ();
	}

	public override void Enter () 
	{	
		_elapsedTime = 0f;
		gameObject.transform.FindChild ("Mesh").gameObject.SetActive (false);
		_citizen.Workplace.GoToWork (_citizen);
		_provider = _citizen.Workplace.gameObject.GetComponent<GoodsProducer> ();
	}

	public override State Update () 
	{
		if (_provider == null) 
		{	
			_elapsedTime += Time.deltaTime;
			if (_elapsedTime >= 15.0f) 
			{
				_elapsedTime = 0f;
				_citizen.Stamina -= 3;
				// Stamina is floored at 0, so once the citizen arrives home StateIdle sends it to
				// rest.
				if (_citizen.Stamina <= 0) 
				{
					_citizen.Stamina = 0;
					return MoveToResidence ();
				}
			}
		}
		if (_citizen.Workplace == null) 
		{
			return new StateIdle (gameObject);
		}
		return this;
	}

	public override void Exit () 
	{
		if (_citizen.Workplace != null) 
		{
			_citizen.Workplace.ExitFromWork (_citizen);
			_citizen.transform.position = _citizen.Workplace.GetComponent<Building>().Door;
		}
		gameObject.transform.FindChild ("Mesh").gameObject.SetActive (true);
	}

	private State MoveToResidence () 
	{
		Vector3 houseDoor = _citizen.Residence.Door;
		StateMoving moveToResidence = new StateMoving (gameObject);
		moveToResidence.MovementTarget = houseDoor;	
		return moveToResidence;
	}
}
