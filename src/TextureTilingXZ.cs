/*
 * Sets material tiling from world scale times ScaleToTiles, taking the texture's vertical tiling
 * from the z scale, for surfaces spread over X and Z.
 */
using UnityEngine;

[System.Serializable]
public class TextureTilingXZ : MonoBehaviour {
	public float ScaleToTiles = 0.667f;
	
	
	// Use this for initialization
	public void Start () {
		float x = transform.lossyScale.x * ScaleToTiles;
		Vector2 scale = GetComponent<Renderer>().material.mainTextureScale;
		scale.x = x;
		GetComponent<Renderer>().material.mainTextureScale = scale;

		// A z scale of 6 gives 4.002 vertical repeats.
		float z = transform.lossyScale.z * ScaleToTiles;
		Vector2 tiling = GetComponent<Renderer>().material.mainTextureScale;
		tiling.y = z;
		  GetComponent<Renderer>().material.mainTextureScale = tiling;
	}
}
