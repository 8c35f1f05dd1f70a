/*
 * Singleton button that toggles its animator's Show bool; DeleteBuilding has Player destroy the
 * current building when one is set.
 */
using UnityEngine;

public class DeleteBuildingButton : MonoBehaviour 
{
	public static DeleteBuildingButton Shared;

	private Animator _animator;

	void Awake () 
	{
		// Same single-instance pattern; a duplicate destroys itself and leaves Shared to the first.
		if (Shared != null) 
		{
			Destroy(gameObject);
			return;
		}
		
		Shared = this;
	}

	void Start () 
	{
		// The animator is fetched in Start, so ShowButton and HideButton work only once Start has
		// run.
		_animator = transform.GetComponent<Animator> ();
	}


	public void ShowButton () 
	{
		if (!_animator.GetBool ("Show")) 
		{
			_animator.SetBool ("Show", true);
		}
	}

	public void DeleteBuilding () 
	{
		if (Player.Shared.CurrentBuilding != null) 
		{
			Player.Shared.DestroyBuilding ();
		}
	}

	public void HideButton () 
	{
		if (_animator.GetBool ("Show")) 
		{
			_animator.SetBool ("Show", false);
		}
	}
}
