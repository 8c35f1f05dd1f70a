/*
 * Each frame, eases this object toward the target's world position with SmoothDamp over roughly
 * DampTime. When LockYAxis is set, it keeps its own height.
 */
using UnityEngine;

public class FollowMovement : MonoBehaviour 
{
	public Transform TargetToFollow;
	public float DampTime;
	public bool LockYAxis;
	
	private Vector3 _velocity;
	
	void Update () 
	{
		if (TargetToFollow) 
		{
			Vector3 targetPosition = TargetToFollow.TransformPoint(new Vector3(0, 0, 0));
			if (LockYAxis) 
			{
				targetPosition.y = transform.position.y;
			}
			transform.position = Vector3.SmoothDamp(transform.position, targetPosition, ref _velocity, DampTime);	
		}
		
	}
}
