/*
 * Turns on the icon whose array index equals the material type's enum value and sets the slider
 * fill; HideIcons turns all icons off.
 */
using UnityEngine;
using UnityEngine.UI;

public class NeedsIcon : MonoBehaviour 
{
	public Image [] Icons;
	public Image Slider;

	public void SetupMaterial (MaterialType desiredIcon, float materialDemand) 
	{
		Icons [(int)desiredIcon].gameObject.SetActive (true);
		Slider.fillAmount = materialDemand;
	}

	public void HideIcons () 
	{
		for (int i = 0; i < Icons.Length; i++) 
		{
			Icons [i].gameObject.SetActive (false);
		}
	}
}
