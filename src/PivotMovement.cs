/*
 * Forces this object's world rotation to identity every frame.
 */
using UnityEngine;

public class PivotMovement : MonoBehaviour 
{
	void Update () 
	{
		transform.rotation = Quaternion.identity;
	}
}
