/*
 * Moves to the target's position every frame but keeps the height it had at Start.
 */
using UnityEngine;

public class FollowTarget : MonoBehaviour 
{
	public Transform TargetToFollow;

	private float _initialY;

	void Start () 
	{
		_initialY = transform.position.y;
	}
	
	void Update () 
	{
		Vector3 position = TargetToFollow.position;
		position.y = _initialY;
		transform.position = position;
	}
}
