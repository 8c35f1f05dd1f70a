/*
 * When BlockWhenPaused is set, disables the Button every frame while the game is paused; Pressed
 * fires the animator's Stop trigger and then its Pressed trigger.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonActions : MonoBehaviour 
{
	public bool BlockWhenPaused;

	private Animator _animator;
	private Button _button;

	void Awake () 
	{
		_button = transform.GetComponent<Button> ();
		_animator = transform.GetComponent<Animator> ();
	}

	void Update ()
	{
		if (BlockWhenPaused) 
		{
			_button.interactable = !GameManager.IsPaused;
		}
	}

	public void Pressed () 
	{
		_animator.SetTrigger ("Stop");
		_animator.SetTrigger ("Pressed");
	}
}
