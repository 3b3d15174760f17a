/*
 * Runs the player's car, its menu and HUD. Start reads PlayerPrefs to pick the running state and
 * one of three cameras, then sets Game to Start after 5 s. Update latches drive on a mouse press,
 * moves forward, restarts SpeedF and steers from touches or keys, braking while turning. A crash
 * or the last lap sets Game to End, freezing the timer and opening the OnGUI menu, whose START
 * button reloads the scene. The one_* flags keep each coroutine's steps from overlapping.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Random = UnityEngine.Random;


[System.Serializable]
public class Player : MonoBehaviour {
	public Transform myTransform; //Transform obiektu Gracza(Player)
	public Transform motor; //Transform Obiektu Motorgo
	public Transform przegub;
	public float Speed = 3; //predakosc poczatkowa(3) bez niej nie moge skrecac. (skrecam wzgledem ruchu gracza, a nie wzgledem mapy)
	public DateTime TimeStart; 
	public TimeSpan TimeEnd; 
	public DateTime TimeNow;
	public TimeSpan durationTime;
	public int Lap;
	public int one_lapadd=0;
	public int one_SpeedDown=0;
	public int drive=0;
	public string Game = "End";
	public int one_speed=0;
public int one_vib=0;
	public int one_vibration=0;
	IEnumerator Start()
	{
	Game = "End";
	    // Only the START button writes no, so a reload from it runs at once; otherwise the menu
	    // shows for the first 5 s.
	    if(PlayerPrefs.GetString("reload")=="no"){Game = "Start";}
	TimeStart = System.DateTime.Now;
        Fonts();
        Camera2D = GameObject.Find("Camera2D").GetComponent<UnityEngine.Camera>();
        Camera3D = GameObject.Find("Camera3D").GetComponent<UnityEngine.Camera>();
	    Camera3DD = GameObject.Find("Camera3DD").GetComponent<UnityEngine.Camera>();
	    if(PlayerPrefs.GetString("Graphic")=="2D"){Camera2D.enabled=true;  Camera3D.enabled=false; Camera3DD.enabled=false;}
	    if(PlayerPrefs.GetString("Graphic")=="3D"){Camera2D.enabled=false;  Camera3D.enabled=true; Camera3DD.enabled=false;}
	    if(PlayerPrefs.GetString("Graphic")=="3DD"){Camera2D.enabled=false;  Camera3D.enabled=false; Camera3DD.enabled=true;} 
	    yield return new WaitForSeconds(5);
        Game="Start";
	}
	public AudioClip alarm_sound;
	// Update is called once per frame
	
	
	void Update () {
	vibb();
	TimeNow = System.DateTime.Now;
	// Wall-clock time since Start; TimeEnd copies it only while Game is Start, so the shown time
	// freezes at a crash or finish.
	durationTime = TimeNow - TimeStart;
	if(Game=="Start"){TimeEnd = durationTime;}
    // drive is only ever set to 1 here, so once started the car keeps moving; after End, SpeedF
    // holds Speed at 5.
    if(Input.GetMouseButton(0) && Game=="Start"){drive=1;}
	if(drive==1)
	{	   
      myTransform.position += myTransform.forward * (Speed*0.85f) * Time.deltaTime; // SZYBKOSC I CAŁA JAZDA
	  StartCoroutine(SpeedF());
      Position();//Stabilizujemy ruch samochodu
if(Speed<0){Speed=0;}
		
		
		//Skreca gracz
			for(int i = 0; i < Input.touches.Length; i++)
			{
				// Each touch on a button turns 100 degrees per second and brakes, so two fingers
				// on one button turn twice as fast.
				if(left_button.HitTest(Input.touches[i].position))
				{
					myTransform.Rotate(Vector3.up, Time.deltaTime * -100);
				ChamujeNaZakretach();
				}
				if(right_button.HitTest(Input.touches[i].position))
				{
					myTransform.Rotate(Vector3.up, Time.deltaTime * 100);
				ChamujeNaZakretach();
				}
			}
			if(Input.GetKey(KeyCode.E)) //Skrecanie
	  {
		  myTransform.Rotate(Vector3.up, Time.deltaTime * 100);
		  ChamujeNaZakretach();
	  }
	  if(Input.GetKey(KeyCode.Q)) //Skrecanie
	  {
		  myTransform.Rotate(Vector3.up, Time.deltaTime * -100);
		ChamujeNaZakretach();
	  }
	}
	  
	
	}
	/// <summary>
	/// Runs every frame while steering, so the loss grows with frame rate; separate ifs cascade,
	/// 120.5 losing 1.7 to 118.8 then 0.5 to 118.3. Below 30 nothing is lost.
	/// </summary>
	public void ChamujeNaZakretach()
	{
		 if(Speed >= 120 && Speed <199)
		 {
		  Speed-=1.7f;
		 }
		 //120-90
		 if(Speed >=90 && Speed <120)
		 {
		  Speed-=0.5f;
		 }
		 if(Speed >=70 && Speed <90)
		 {
		  Speed-=0.3f;
		 }
		 if(Speed >=50 && Speed <70)
		 {
		  Speed-=0.2f;
		 }
		 if(Speed >=30 && Speed <50)
		 {
		  Speed-=0.1f;
		 }
		 if(Speed >=10 && Speed <30)
		 {
		  Speed-=0;
		 }
		 if(Speed <= 10)
		 {
		  Speed-=0;
		 }	
	}
	public GUIStyle BUTTON_STYLE;
	void OnGUI() //Tworzymy przyciski i GUI Lap
	{
		Vector3 angles = transform.eulerAngles; //Powoduje ze Samochod nie moze wywrocic sie
		angles.x = 0;
		transform.eulerAngles = angles;
		Vector3 motorAngles = motor.transform.eulerAngles; //Powoduje ze Samochod nie moze wywrocic sie
		motorAngles.x = 0;
		motor.transform.eulerAngles = motorAngles;
	    if(Game == "End"){
		// Rects are integer screen percentages: on a 1000-pixel-wide screen START spans x 350 to
		// 730.
		if(GUI.Button(new Rect(Screen.width*35/100, Screen.height*25/100, Screen.width*38/100, Screen.height*10/100), "START", BUTTON_STYLE))
		{PlayerPrefs.SetString("reload","no"); Application.LoadLevel(Application.loadedLevel);}
		if(GUI.Button(new Rect(Screen.width*20/100, Screen.height*40/100, Screen.width*18/100, Screen.height*10/100), "2D", BUTTON_STYLE))
		{PlayerPrefs.SetString("Graphic","2D"); Camera2D.enabled=true;  Camera3D.enabled=false; Camera3DD.enabled=false;}
		if(GUI.Button(new Rect(Screen.width*40/100, Screen.height*40/100, Screen.width*18/100, Screen.height*10/100), "3D", BUTTON_STYLE))
		{PlayerPrefs.SetString("Graphic","3D"); Camera2D.enabled=false;  Camera3D.enabled=true; Camera3DD.enabled=false;}
		if(GUI.Button(new Rect(Screen.width*60/100, Screen.height*40/100, Screen.width*18/100, Screen.height*10/100), "Dron", BUTTON_STYLE))
		{PlayerPrefs.SetString("Graphic","3DD"); Camera2D.enabled=false;  Camera3D.enabled=false; Camera3DD.enabled=true;}
		if(GUI.Button(new Rect(Screen.width*35/100, Screen.height*55/100, Screen.width*38/100, Screen.height*10/100), "QUIT", BUTTON_STYLE))
		{PlayerPrefs.SetString("reload","no8"); Application.Quit();}
		}
	}
	public void Fonts()
	{
	// Sizes scale with screen height: 720 gives 48.
	BUTTON_STYLE.fontSize = Screen.height/15;
	GameObject.Find("GUI_Lap").GetComponent<GUIText>().fontSize = Screen.height/15;
    GameObject.Find("GUI_Speed").GetComponent<GUIText>().fontSize =  Screen.height/15;
	GameObject.Find("GUI_Time").GetComponent<GUIText>().fontSize = Screen.height/15;
	}
	
	/// <summary>
	/// Vibrates for x seconds through vibb, then ignores new requests for y more: Vibrator(0.1f,1)
	/// buzzes 0.1 s and blocks for 1.1 s from its start.
	/// </summary>
	public IEnumerator Vibrator(float x,float y)
	{
	if(one_vib ==0)
	{
	one_vib=1;
	one_vibration=1;
	yield return new WaitForSeconds(x);
	one_vibration=0;
    yield return new WaitForSeconds(y);
    one_vib=0;
	}
	}
	
        public void vibb()
	{
	if(one_vibration==1){Handheld.Vibrate();}
	}

	public IEnumerator SpeedF ()
	{
	if(one_speed == 0){
	one_speed=1;
	  // Holding the mouse keeps Speed; releasing it lets it climb. Each gain lands above the bands
	  // still to check, so one applies per call: 3, 33, 55, 70, 76.6.
	  if(Input.GetMouseButton(0)){
	 //На газу
	  }
	  else{
	  
	 if(Speed >= 120 && Speed <199)
	 {
		 Speed+=1;
	 }
	 if(Speed >=90 && Speed <120)
	 {
		 Speed+=2;
	 }
	 if(Speed >=70 && Speed <90)
	 {
		 Speed+=6.6f;
	 }
	 if(Speed >=50 && Speed <70)
	 {
		 Speed+=15;
	 }
	 if(Speed >=30 && Speed <50)
	 {
		 Speed+=22;
	 }
	 if(Speed >=10 && Speed <30)
	 {
		 Speed+=25;
	 }
	 if(Speed <= 10)
	 {
	   Speed+=30;
     }
	 
	  }
	
	yield return new WaitForSeconds(0.3f);
	  
    one_speed=0;
    // The cap, audio pitch and HUD update only after the 0.3 s wait; pitch is Speed/20, so 130
    // gives 6.5 and 20 gives 1.
    if(Speed > 130){Speed = 130;}
   GetComponent<AudioSource>().pitch = Speed/20;
   if(Game=="End"){Speed=5; GetComponent<AudioSource>().pitch = 1;}
    GameObject.Find("GUI_Speed").GetComponent<GUIText>().text = Speed.ToString("00") +" km/h"; // Umieszczamy z prawej/gornej strony ekranu tekst (UP Mid Right)
    GameObject.Find("GUI_Time").GetComponent<GUIText>().text =  TimeEnd.Minutes.ToString("0")+":"+TimeEnd.Seconds.ToString("00")+":"+TimeEnd.Milliseconds.ToString("000")+"";
	} 
    }
	void Position()
	{
    // Roll or pitch past 80 degrees is reset to 0, then the height is pinned.
    if(transform.localEulerAngles.z >80 || motor.transform.localEulerAngles.z < -85) //Sprawdzamy czy samochod nie przekonczyl rotacji na co nie manujemy(na zewnatrz asetu)
		 {
			Vector3 angles = transform.localEulerAngles; 
			angles.z = 0; 
			transform.localEulerAngles = angles; 
		 }
	if(transform.localEulerAngles.x >80 || motor.transform.localEulerAngles.x < -85) //Sprawdzamy czy samochod nie przekonczyl rotacji na co nie manujemy(na zewnatrz asetu)
		 {
			Vector3 angles = transform.localEulerAngles; 
			angles.x = 0; 
			transform.localEulerAngles = angles; 
		 }
	float y = 2.3876f;//Wysokosc samochodu wzgledem mapy, na srodku mapy wspolrzedna z = 0;
	Vector3 position = transform.position; 
	position.y = y; 
	transform.position = position; 
	}
	void OnCollisionEnter(UnityEngine.Collision collision) 
	{
	if(collision.gameObject.tag == "band" || collision.gameObject.name == "TASMA")
	{
      // Only the first crash while running counts: it ends the game, tips the motor on its side,
      // sounds the alarm, vibrates and stops the car.
      if(Game =="Start")
      {
      Game="End";
      Vector3 angles = motor.localEulerAngles;
      angles.z = 90;
      motor.localEulerAngles = angles;
      // PlayOneShot scales by the source volume, so 0.8/volume gives a net 0.8: volume 0.5 uses
      // 1.6.
      GetComponent<AudioSource>().PlayOneShot(alarm_sound, 0.8f/GetComponent<AudioSource>().volume);
	  print ("Player uderzyĹ‚ w bande");
	  StartCoroutine(Vibrator(0.1f,1));
	  Speed=0;
      }
	}
	if(collision.gameObject.tag == "PC")
	{
	 StartCoroutine(SpeedDown());
	}
	if(collision.gameObject.tag == "trawa")
	{
	StartCoroutine(SpeedDown());
	}
	}
	
	public IEnumerator SpeedDown ()
	{
	// One slow-down per second: speed halves but never below 20, so a hit at 10 raises it to 20.
	if(one_SpeedDown == 0){
	one_SpeedDown=1;
	Speed = Speed/2;
	
	if(Speed<20){Speed = 20;}
	  
	StartCoroutine(Vibrator(0.1f,1));
	yield return new WaitForSeconds(1);
	  
    one_SpeedDown=0;
	}
	}
	
	public IEnumerator LapAdd ()
	{
	// The 5 s guard counts one lap per pass even if the trigger fires repeatedly.
	if(one_lapadd == 0){
	one_lapadd=1;
	  Lap+=1;	  	  
	yield return new WaitForSeconds(5);
	  
    one_lapadd=0;
	}
	}
	void OnTriggerEnter(UnityEngine.Collider hit) 
	{
	
	// LapAdd increments before its first yield, so the check sees the new Lap; reaching 5 ends the
	// game and shows 4/4.
	if(hit.gameObject.name == "CHECKPOINT"){StartCoroutine(LapAdd()); if(Lap>=5){Game="End"; Lap = 4;} UnityEngine.Debug.Log("+1 Lap");GameObject.Find("GUI_Lap").GetComponent<GUIText>().text = Lap.ToString("0") +"/4";}
	if(hit.gameObject.name == "Dziura"){ Speed = Speed/4; StartCoroutine(Vibrator(0.1f,1));}
	}
	public UnityEngine.Camera Camera2D;
	public UnityEngine.Camera Camera3D;
	public UnityEngine.Camera Camera3DD;
	public GUITexture left_button;
	public GUITexture right_button;
}
