using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// Removes its own object five seconds after it starts.
/// </summary>
[System.Serializable]
public class Destroy : MonoBehaviour {
	// Use this for initialization
	IEnumerator Start () {
	// Destroy runs once, after the wait, not every frame.
	yield return new WaitForSeconds(5);
		Destroy(gameObject);
	}

	// Update is called once per frame
	void Update () {
	
	}
}
