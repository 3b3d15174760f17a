/*
 * Loads the scene at build index x after waiting time seconds from scene start.
 */
using UnityEngine;
using System.Collections;
using System;

[System.Serializable]
public class LoadLevel : MonoBehaviour {
     public int x;
     public int time; 
	IEnumerator Start () {
	yield return new WaitForSeconds(time);
	Application.LoadLevel(x);
	}
	void Update () {
	
	}
}
