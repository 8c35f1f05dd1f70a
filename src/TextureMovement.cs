/*
 * Scrolls this renderer's material texture by elapsed game time times each speed, with the
 * vertical offset negated.
 */
using UnityEngine;

public class TextureMovement : MonoBehaviour {

    public float HorizontalSpeed = 0.9f;
    public float VerticalSpeed = 0.9f;

	void FixedUpdate () {

        float verticalOffset = Time.time * VerticalSpeed;
        float horizontalOffset = Time.time * HorizontalSpeed;
        GetComponent<Renderer>().material.mainTextureOffset = new Vector2(horizontalOffset, -verticalOffset);

    }
}
