/*
 * Rolls an object tile by tile like a tipping cube. MoveTo gets a path from Pathfinder, and a
 * coroutine turns each path point into one 90-degree roll about a Pivot moved to the leading
 * bottom edge. IsMoving covers a single roll, Finished is false for the whole path, and other code
 * polls both. Each pool spawn resets the pivot, facing and flags.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Movement : MonoBehaviour
{
	public Transform Pivot;
	public float MovementSpeed;
	public bool IsMoving;
	public bool Finished = true;
	
	private bool _randomMovementCooldown;
	public bool RandomMovementCooldown { get { return _randomMovementCooldown; } }

	private float _cubeSize = 2f;

	void Awake () 
	{
		if (Pivot == null) 
		{
			Pivot = transform.FindChild("pivot");
		}

		PoolItem poolItem  = transform.GetComponent<PoolItem>();
		if (poolItem != null) 
		{
			poolItem.OnSpawnDelegate += ResetComponent;	
		}
		
	}

	public void EnterInRandomMovementCooldown () 
	{
		StartCoroutine(StartCooldown());
	}

	IEnumerator StartCooldown () 
	{
		_randomMovementCooldown = true;
		yield return new WaitForSeconds (Random.Range (4f, 6f));
		_randomMovementCooldown = false;
	}

	public void ResetComponent () 
	{
		Pivot.position = transform.position;
		transform.forward = Vector3.forward;
		IsMoving = false;
		Finished = true;

	}
	/// <summary>
	/// Moves in the desired position using a pathfinder.
	/// </summary>
	/// <param name="position">Position.</param>
	public void MoveTo (Vector3 position) 
	{	
		// Ignored while a roll is running, when already at the target, or when the target tile is
		// blocked or off the map; Finished is then left as it was.
		if (IsMoving || position == transform.position || !IsValidTile (position)) 
		{
			return;
		}
		
		List<Vector3> path = Pathfinder.Shared.FindPath (transform.position, position);
		if (path != null) 
		{
			StartCoroutine (ProcessMovementQueue (path));
		} 
		else 
		{
			Finished = true;
		}
	}

	IEnumerator ProcessMovementQueue (List<Vector3> queue) 
	{
		Vector3 finalPosition;
		Finished = false;
		// The last point is saved first because the loop empties the list; the object snaps to it
		// at the end.
		finalPosition = queue [queue.Count - 1];
		while (queue.Count > 0) 
		{	
			Move (GetDirection (queue [0]));
			// Waits frame by frame for DoMovement to clear IsMoving before taking the next point.
			while (IsMoving) 
			{
				yield return null;
			}
			queue.RemoveAt (0);
			
		}
		transform.position = finalPosition;
		Finished = true;
	}
	
	public void Move (Direction direction) 
	{
		if (IsMoving) 
		{
			return;
		}

		switch (direction) 
		{
			case Direction.Forward:
				// Shifts the pivot, in its own space, half a cube down and half a cube toward the
				// travel side, onto the edge the cube tips over. With the 2-unit cube, that is 1
				// down and 1 ahead.
				Pivot.Translate(0f, - _cubeSize / 2 , _cubeSize / 2);
				StartCoroutine(DoMovement(Vector3.right));
				break;
			case Direction.Backward:
				Pivot.Translate(0f, - _cubeSize / 2 , - _cubeSize / 2);
				StartCoroutine(DoMovement(-Vector3.right));
				break;
			case Direction.Left:
				Pivot.Translate(- _cubeSize / 2, - _cubeSize / 2 , 0f);
				StartCoroutine(DoMovement(Vector3.forward));
				break;
			case Direction.Right:
				Pivot.Translate(_cubeSize / 2, - _cubeSize / 2 , 0f);
				StartCoroutine(DoMovement(-Vector3.forward));
				break;
		}
	}
	
	
	IEnumerator DoMovement(Vector3 axis) 
	{
		IsMoving = true;

		Vector3 trailPosition = transform.position;
		trailPosition.y = 0.1f;
		CitizenManager.Shared.TrailPool.Spawn (trailPosition);

		float tSteps = 0f;
		float smoothStep = 0f;
		float lastStep = 0f;
		// One roll lasts about MovementSpeed seconds, so larger values roll more slowly.
		float rate = 1 / MovementSpeed;
		
		while (tSteps <= 1) {
			tSteps += Time.deltaTime * rate;
			smoothStep = Mathf.SmoothStep(0f, 1f, tSteps);
			transform.RotateAround(Pivot.position, axis, 90f * (smoothStep - lastStep));
			lastStep = smoothStep;
			yield return null;
		}
		
		if (tSteps > 1) {
			transform.RotateAround(Pivot.position, axis, 90f * (1f - lastStep));
		} 
	
	      Vector3 position = transform.position;
	      // Snapping x and z to whole numbers at height 0.5 removes drift left by the rotations;
	      // then the pivot is recentred and the facing reset.
	      position.x = Mathf.Round(position.x);
	      position.y = 0.5f;
	      position.z = Mathf.Round(position.z);
	      transform.position = position;
	
		Pivot.position = transform.position;
		transform.forward = Vector3.forward;

		yield return new WaitForSeconds(0.05f);

		IsMoving = false;
	}

	private Direction GetDirection (Vector3 target) 
	{
		
		// Z is tested before x, so a diagonal target is reached along z first. An equal position
		// gives Center, for which Move does nothing.
		if (transform.position.z < target.z) 
		{
			return Direction.Forward;
		}

		if (transform.position.z > target.z) 
		{
			return Direction.Backward;
		}

		if (transform.position.x < target.x) 
		{
			return Direction.Right;
		}

		if (transform.position.x > target.x) 
		{
			return Direction.Left;
		}
		return Direction.Center;
	}

	private bool IsValidTile (Vector3 current) 
	{
		// Coordinates are truncated for the lookup; a tile with no WorldData counts as free when
		// it lies inside the world bounds.
		WorldData data = WorldManager.Shared.GetWorldData ((int)current.x, (int)current.z);
		if (data == null) 
		{
			return (current.x >= 0 && current.x < WorldManager.Shared.WorldWidth 
			        &&  current.z >= 0 && current.z < WorldManager.Shared.WorldHeight);
		}
		
		return data.Status != TileType.BlockMovement;
	}


}
