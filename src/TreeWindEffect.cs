/*
 * Sways the object about the world z axis. It tilts one way until its up vector is at least
 * minAngle degrees from vertical, then back until it is within maxAngle, drawing new limits and a
 * new speed at each turn.
 */
using UnityEngine;

public class TreeWindEffect : MonoBehaviour 
{
	private int direction = 1;
	
	private float minAngle = 85f;
	private float maxAngle = 95f;
	private float speed = 10f;

	void Start () 
	{
		// Integer Random.Range excludes its maximum, so the speed here is 1 degree per second.
		speed = Random.Range (1,2);
		minAngle = Random.Range (8,10);
		maxAngle = Random.Range (2.0f,0.5f);
	}

	void Update ()
	{
		float angle = Vector3.Angle(transform.up, Vector3.up);
		if (direction == 1) 
		{
			if (angle >= minAngle) 
			{
				direction = -1;
				speed = Random.Range (1,2);
				minAngle = Random.Range (8,10);
				maxAngle = Random.Range (2.0f,0.5f);
			}
		} 
		else 
		{
			if (angle <= maxAngle) 
			{
				direction = 1;
				speed = Random.Range (1,2);
				minAngle = Random.Range (8,10);
				maxAngle = Random.Range (2.0f,0.5f);
			}
		}
		var rotation = Quaternion.AngleAxis(speed * direction * Time.deltaTime, Vector3.forward);
		transform.rotation = rotation * transform.rotation; 
	}
}
