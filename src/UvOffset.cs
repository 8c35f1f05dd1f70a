/*
 * Sets every UV of the shared mesh to the single point (tUnit*(x+1), tUnit*y), which changes all
 * objects that share that mesh.
 */
using UnityEngine;

public class UvOffset : MonoBehaviour {

	public MeshFilter Target;
	public Vector2 UVOffset;

	public void SetUV (float x, float y, float tUnit) {
		
		Vector2[] newUV = new Vector2[Target.sharedMesh.uv.Length];
		for (int i = 0; i<newUV.Length; i++) {
			newUV [i] = new Vector2 (tUnit * x + tUnit, tUnit * y);
		}
		Target.sharedMesh.uv = newUV;
	}
}
