/*
 * Sends the citizen toward MovementTarget, or toward a random nearby grid point while the target
 * is still Vector3.zero, and returns StateIdle once Movement reports Finished.
 */
using UnityEngine;

public class StateMoving : State 
{

	private Movement _movement;
	public Vector3 MovementTarget;

	public StateMoving (GameObject gameObject) : base (gameObject) 
	{
		_movement = gameObject.GetComponent<Movement> ();
	}

	public override void Enter () 
	{
		// Zero means unset, so the world origin itself can't be used as an explicit target.
		if (MovementTarget == Vector3.zero) 
		{
			MovementTarget = GetRandomPosition ();
		}
		_movement.MoveTo (MovementTarget);
	}

	public override State Update () 
	{
		if (_movement.Finished) 
		{
			return new StateIdle (gameObject);
		}
		return this;
	}

	private Vector3 GetRandomPosition () 
	{	
		Vector2 circle = Random.insideUnitCircle * 2f;

		Vector3 newPosition = gameObject.transform.position;
		newPosition.x += Mathf.Round (circle.x);
		newPosition.y = gameObject.transform.position.y;
		newPosition.z += Mathf.Round (circle.y);

		// Odd values drop by one to land on even coordinates, and then are clamped into the world.
		// From x 4, an offset of 1 gives 5 and then 4; a result of -1 becomes -2 and then 0.
		newPosition.x = ((int)newPosition.x) % 2 == 0 ? newPosition.x : newPosition.x - 1f;
		newPosition.z = ((int)newPosition.z) % 2 == 0 ? newPosition.z : newPosition.z - 1f;

		newPosition.x = newPosition.x >= 0 ? newPosition.x : 0f;
		newPosition.x = newPosition.x < WorldManager.Shared.WorldWidth ? newPosition.x : WorldManager.Shared.WorldWidth - 2;

		newPosition.z = newPosition.z >= 0 ? newPosition.z : 0f;
		newPosition.z = newPosition.z < WorldManager.Shared.WorldHeight ? newPosition.z : WorldManager.Shared.WorldHeight - 2;

		return newPosition;
	}
}
