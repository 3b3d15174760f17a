/*
 * Drives a computer racer round checkpoints. Start picks a random delay and speed bonus (karma)
 * and an aim offset, then sets drive. While driving, Update moves forward, restarts Speed,
 * flattens the car through Position, turns toward target minus the offset, and sets turn_left,
 * which Speed reads to brake or accelerate.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class PC : MonoBehaviour {
   //Transform from object (PC)
   public Transform myTransform;
   public Transform target;
   public float distance;
   public float player_distance;
   public int Lap;
   public int turn_left;
   public int drive=0;
void Update () {
      if(drive==1)
      {
      myTransform.position += myTransform.forward * moveSpeed * Time.deltaTime; // SZYBKOSC I CAŁA JAZDA
	  // Restarted every frame, but one_speed stays 1 through the 0.5 s wait, so speed changes at
	  // most twice a second.
	  StartCoroutine(Speed());
	  Position();
	  myTransform.rotation = Quaternion.Slerp(myTransform.rotation,Quaternion.LookRotation(target.position - myTransform.position - OdchylenieV3), rotationSpeed * Time.deltaTime);
	  rot=myTransform.rotation.ToString();
	  // Raw quaternion y, not an angle: below 0.1 (negatives included) or above 0.9 counts as
	  // straight.
	  if(myTransform.rotation.y<0.1f || myTransform.rotation.y>0.9f)
	  {
	  turn_left=0;
	  }
	  else{
	  turn_left=1;
	  }
      }	
}
    public float moveSpeed = 4.5f;
    public float rotationSpeed = 3;
    public int one_speed=0;
    public string rot;
   public string Game = "Start";
   IEnumerator Start()
{   
// karma 0.3 delays driving to 5.1 s and, with the default 4.5, starts the car at speed 4.8.
karma = UnityEngine.Random.Range(0, 0.7f); 
OdchylenieV3 = new Vector3(0 + UnityEngine.Random.Range(-7f, 7f), 0, UnityEngine.Random.Range(-9f, 9f));
player_distance = UnityEngine.Random.Range(0, 1f);
yield return new WaitForSeconds(karma + 4.8f);
  moveSpeed=moveSpeed+karma;
 drive=1;
}
	IEnumerator Speed ()
	{ 
	if(one_speed == 0){
	one_speed=1;
   if(turn_left==1)
	     {
	      // Separate ifs checked fast to slow, so braking cascades: 125 loses 13 to 112, then 10
	      // more to 102 in one step.
	      if(moveSpeed >= 120 && moveSpeed <199)
		 {
		  moveSpeed-=13;
		 }
		 //120-90
		 if(moveSpeed >=90 && moveSpeed <120)
		 {
		  moveSpeed-=10;
		 }
		 if(moveSpeed >=70 && moveSpeed <90)
		 {
		  moveSpeed-=8;
		 }
		 if(moveSpeed >=50 && moveSpeed <70)
		 {
		  moveSpeed-=5;
		 }
		 if(moveSpeed >=30 && moveSpeed <50)
		 {
		  moveSpeed-=2;
		 }
		 if(moveSpeed >=10 && moveSpeed <30)
		 {
		  moveSpeed-=1;
		 }
		 if(moveSpeed <= 10)
		 {
		  moveSpeed-=0;
		 }
		 }
		 else{
		 // Each gain lands above the bands still to check, so one applies per step: 5, 35, 57, 72,
		 // 82.6.
		 if(moveSpeed >= 120 && moveSpeed <199)
		 {
		  moveSpeed+=1;
		 }
		 //120-90
		 if(moveSpeed >=90 && moveSpeed <120)
		 {
		  moveSpeed+=4;
		 }
		 if(moveSpeed >=70 && moveSpeed <90)
		 {
		  moveSpeed+=10.6f;
		 }
		 if(moveSpeed >=50 && moveSpeed <70)
		 {
		  moveSpeed+=15;
		 }
		 if(moveSpeed >=30 && moveSpeed <50)
		 {
		  moveSpeed+=22;
		 }
		 if(moveSpeed >=10 && moveSpeed <30)
		 {
		  moveSpeed+=25;
		 }
		 if(moveSpeed <= 10)
		 {
		  moveSpeed+=30;
		 }
		 }
	
	yield return new WaitForSeconds(0.5f);
   one_speed=0;
   if(moveSpeed >130){moveSpeed =130;}
	} 
   // Outside the guard, so once Game is End every frame's start resets speed to 5.
   if(Game=="End"){moveSpeed=5;}

}

     void Position ()
  {
      float y = 0.59f; //Wysokosc samochodu wzgledem mapy, na srodku mapy wspolrzedna z = 0;
      Vector3 position = transform.position;
      position.y = y;
      transform.position = position;
      Vector3 rotX = transform.eulerAngles;
      rotX.x = 0;
      transform.eulerAngles = rotX;
      Vector3 rotZ = transform.eulerAngles;
      rotZ.z = 0;
      transform.eulerAngles = rotZ;
  }
	void OnCollisionEnter(UnityEngine.Collision collision) 
	{
	if (collision.gameObject.tag == "band")
	{
	UnityEngine.Debug.Log("PC uderzył w bande");
	// Sets rather than subtracts: the next accelerating step lifts 20 to 45.
	moveSpeed = 20;
	}
	
	}
	void OnTriggerEnter(UnityEngine.Collider hit) 
	{
	
	if(hit.gameObject.name == "START"){Lap+=1; UnityEngine.Debug.Log("+1 Lap"); if(Lap>=6){Game="End";}}
	// Floored at 0; the next accelerating step then adds 30.
	if(hit.gameObject.name == "Dziura"){ moveSpeed -= 40; if(moveSpeed<0){moveSpeed=0;}}
	// CH6 hands back to CH1, closing the loop.
	if(hit.gameObject.name == "CH1"){ target = CH2; UnityEngine.Debug.Log("target=CH1");}	
	if(hit.gameObject.name == "CH2"){ target = CH3; UnityEngine.Debug.Log("target=CH2");}	
	if(hit.gameObject.name == "CH3"){ target = CH4; UnityEngine.Debug.Log("target=CH3");}
	if(hit.gameObject.name == "CH4"){ target = CH5; UnityEngine.Debug.Log("target=CH4");}	
	if(hit.gameObject.name == "CH5"){ target = CH6; UnityEngine.Debug.Log("target=CH5");}
	if(hit.gameObject.name == "CH6"){ target = CH1; UnityEngine.Debug.Log("target=CH6");}
	}
	public Transform CH1;
	public Transform CH2;
	public Transform CH3;	
	public Transform CH4;
	public Transform CH5;
	public Transform CH6;
	public float karma;
    public RaycastHit hit;
    public Vector3 OdchylenieV3;
}
