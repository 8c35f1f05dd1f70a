using UnityEngine;

public class ParticleControl : MonoBehaviour 
{
	public ParticleSystem ParticleSystem;

	void Awake () 
	{
		// Requires a PoolItem on the parent; particles stop whenever it goes back to the pool.
		transform.parent.GetComponent<PoolItem> ().OnDespawnDelegate += TurnOffParticleSystem;
	}

	/// <summary>
	/// Sets the particle system status.
	/// </summary>
	/// <param name="value">If set to <c>true</c> the particle system plays, otherwise it stops.</param>
	public void SetParticleSystem (bool value) 
	{
		if (value) 
		{
			ParticleSystem.Play ();
		}
		else 
		{
			ParticleSystem.Stop ();
		}
	}

	public void TurnOnParticleSystem () 
	{
		SetParticleSystem (true);
	}

	public void TurnOffParticleSystem () 
	{
		SetParticleSystem (false);
	}
}
