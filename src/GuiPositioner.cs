/*
 * Sizes and places a GUITexture once at start, turning percentage inputs into inset pixels and
 * 0-to-1 screen fractions for the position.
 */
using UnityEngine;
using System;

[System.Serializable]
public class GuiPositioner : MonoBehaviour {
	public float x_position; //0 left / max right
	public float y_position; //0 down / max top
	public int x_scale; //pixel
	public int y_scale; //pixel
	public void Start () {
	// Both sides use screen width with integer math: 800 wide with x_scale 10 gives 80 by 80.
	GetComponent<GUITexture>().pixelInset = new Rect(0, 0, Screen.width*x_scale/100, Screen.width*x_scale/100);
	float x = x_position/100;
	Vector3 position = transform.position;
	position.x = x;
	transform.position = position;
	float y = y_position/100;
	Vector3 pos = transform.position;
	pos.y = y;
	transform.position = pos;
	}
	void Update () {
	
	}
}
