/*
 * Sets material tiling from world scale times ScaleToTiles, x from the x scale and y from the y
 * scale, keeping texture density fixed.
 */
using UnityEngine;

[System.Serializable]
public class TextureTilingXY : MonoBehaviour {
	public float ScaleToTiles = 0.667f;
	
	
	// Use this for initialization
	public void Start () {
		// A scale of 3 gives 2.001 repeats.
		float x = transform.lossyScale.x * ScaleToTiles;
		Vector2 scale = GetComponent<Renderer>().material.mainTextureScale;
		scale.x = x;
		GetComponent<Renderer>().material.mainTextureScale = scale;

		float y = transform.lossyScale.y * ScaleToTiles;
		Vector2 tiling = GetComponent<Renderer>().material.mainTextureScale;
		tiling.y = y;
		  GetComponent<Renderer>().material.mainTextureScale = tiling;
	}
}
