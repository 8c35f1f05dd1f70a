/*
 * Exposes the sprite's colour. If no sprite is assigned, it uses the first child's SpriteRenderer.
 */
using UnityEngine;

public class Trail : MonoBehaviour 
{

	public SpriteRenderer MySprite;

	public Color color { 
		get { 
			return MySprite.color; 
		} 
		set { 
			MySprite.color = value; 
		}
	}

	void Awake () 
	{
		if (MySprite == null) 
		{
			MySprite = transform.GetChild (0).GetComponent<SpriteRenderer> ();
		}
	}
}
