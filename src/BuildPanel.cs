/*
 * Singleton UI panel for a building's details. ShowPanel fills its labels from the Building, plays
 * a pop-out sound and sets the animator's Show bool, and ClosePanel clears that bool. IsOpened
 * reads the same bool, so the panel's open state is kept only in the animator.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuildPanel : MonoBehaviour 
{
	public static BuildPanel Shared;
	public Text LabelBuildingTitle;
	public Text LabelBuildingDescription;
	public Text LabelBuildingCost;
	public Text LabelBuildingYellow;
	public Text LabelBuildingGreen;
	public Text LabelBuildingGrey;

	private Animator _animator;

	public bool IsOpened {
		get {
			return _animator.GetBool ("Show");
		}
	}

	void Awake () 
	{
		// A second instance destroys itself and leaves Shared to the first.
		if (Shared != null) 
		{
			Destroy(gameObject);
			return;
		}
		
		Shared = this;

		_animator = transform.GetComponent<Animator> ();
	}
	
	public void ShowPanel (Building building) 
	{
		// Only the title goes through LanguageLoader; the other texts are shown exactly as the
		// Building supplies them.
		LabelBuildingTitle.text = LanguageLoader.GetString (building.BuildingName);
		LabelBuildingDescription.text = building.ProductionDescription;
		LabelBuildingCost.text = building.CostDescription;
		LabelBuildingYellow.text = building.YellowValue.ToString ();
		LabelBuildingGreen.text = building.GreenValue.ToString ();
		LabelBuildingGrey.text = building.GreyValue.ToString ();
		SoundEffectsManager.Shared.PlaySound (AudioClipName.PopOut);
		_animator.SetBool ("Show", true);
	}

	public void ClosePanel () 
	{
		_animator.SetBool ("Show", false);
	}
}
