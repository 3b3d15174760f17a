/*
 * Checks the game through the example's scenes by calling Application.Step directly in frames of
 * 0.02 s, not through the real-time host loop. Open resets the prefs file and input before
 * Program.Open. Run steps a count of frames, while Click, Touch and Speeds drive input, contacts
 * and sampling between steps. The scene, input and prefs file are static and shared, so the
 * assembly turns test parallelization off, and each test opens its own level first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A test for each thing the game does, and the rules those rest on, through the example's scenes
/// and the engine stand-in's frame step with a fixed frame time of 0.02 s.
/// </summary>
public class GameTests
{
	/// <summary>
	/// Found again on each use, so after a reload it gives the new scene's car.
	/// </summary>
	static Player player => GameObject.Find("Player").GetComponent<Player>();
	static PC PC1 => GameObject.Find("PC1").GetComponent<PC>();
	/// <summary>
	/// 1000 from the ring's centre, far outside the band at 190 with spheres of radius 17, so a car
	/// parked here touches nothing.
	/// </summary>
	static readonly Vector3 farAway = new Vector3(0, 2.3876f, -1000);

	static void Open(int level, string prefs = "")
	{
		// Overwriting the file drops choices saved by earlier tests; text such as reload=no
		// presets one.
		File.WriteAllText("PlayerPrefs.txt", prefs);
		Input.keys.Clear();
		Input.touches = new Touch[0];
		Input.mouseButton = Input.mouseButtonDown = false;
		Program.Open(level);
	}

	static void Run(float seconds)
	{
		// Frames are counted, not timed: Run(4.9f) is 245 steps of 0.02 s.
		for (int i = 0; i < Math.Round(seconds / 0.02f); i++) Application.Step(0.02f);
	}

	static void Click(float x, float y)
	{
		// The button is held and pressed for exactly one step at a pixel with origin bottom left.
		// GUI.Button flips it, so Click(1036, 756) tests a point 324 px from the top.
		Input.mouseButton = Input.mouseButtonDown = true;
		Input.mousePosition = new Vector3(x, y, 0);
		Run(0.02f);
		Input.mouseButton = Input.mouseButtonDown = false;
	}

	// Puts the object onto another for a frame, then back where it was.
	static void Touch(GameObject obj, string name)
	{
		// Overlap begins on the first step, which sends the enter. The step back ends the contact,
		// so the next Touch counts as a new enter.
		Vector3 before = obj.transform.position;
		obj.transform.position = GameObject.Find(name).transform.position;
		Run(0.02f);
		obj.transform.position = before;
		Run(0.02f);
	}

	static string Text(string name) => GameObject.Find(name).GetComponent<GUIText>().text;

	static string[] EnabledCameras() => new[] { "Camera2D", "Camera3D", "Camera3DD" }
		.Where(name => GameObject.Find(name).GetComponent<UnityEngine.Camera>().enabled).ToArray();

	static float Distance(Vector3 a, Vector3 b) => MathF.Sqrt(MathF.Pow(a.x - b.x, 2) + MathF.Pow(a.y - b.y, 2) + MathF.Pow(a.z - b.z, 2));

	// The speeds that a value takes in turn over some seconds of frames.
	static List<float> Speeds(Func<float> speed, float seconds)
	{
		// Only changes are recorded, so a speed held over many frames appears once.
		List<float> speeds = new List<float> { speed() };
		for (int i = 0; i < Math.Round(seconds / 0.02f); i++)
		{
			Run(0.02f);
			if (speed() != speeds.Last()) speeds.Add(speed());
		}
		return speeds;
	}

	[Fact]
	public void IntroLoadsTheRaceAfterItsTime()
	{
		Open(0);
		Run(2.9f);
		// 2.9 s is still the intro and 3.1 s the race.
		Assert.Equal(0, Application.loadedLevel);
		Run(0.2f);
		Assert.Equal(1, Application.loadedLevel);
		Assert.NotNull(GameObject.Find("Player"));
	}

	[Fact]
	public void StartLightsGoFiveSecondsAfterTheRaceStarts()
	{
		Open(1);
		Run(4.9f);
		Assert.NotNull(GameObject.Find("Lights"));
		Run(0.2f);
		Assert.Null(GameObject.Find("Lights"));
	}

	// A race started at once (reload = no), with the player's car far from the track.
	static Player Racing()
	{
		Open(1, "reload=no");
		// One step lets the scripts Start before the car is moved, since Open's zero-time step
		// only built the scene.
		Run(0.02f);
		player.transform.position = farAway;
		return player;
	}

	[Fact]
	public void MenuStartsAgainAtOnceOrQuits()
	{
		Open(1);
		GameObject first = player.gameObject;
		Run(4.9f);
		Assert.Equal(new[] { "START", "2D", "3D", "Dron", "QUIT" }, GUI.buttons);
		// A click at (100, 100) hits no button and saves nothing. By 5.1 s the same car, not a
		// reloaded one, is in Start with no menu drawn.
		Click(100, 100);
		Assert.Equal("", File.ReadAllText("PlayerPrefs.txt"));
		Run(0.2f);
		Assert.Same(first, player.gameObject);
		Assert.Equal("Start", player.Game);
		Assert.Empty(GUI.buttons);

		Open(1);
		first = player.gameObject;
		// Clicked on the first step: the START button saves reload=no, and after one more step a
		// new car stands in the scene.
		Click(1036, 756);
		Assert.Equal("no", PlayerPrefs.GetString("reload"));
		Run(0.02f);
		Assert.NotSame(first, player.gameObject);
		Assert.Equal("Start", player.Game);

		Open(1);
		// The point 648 px from the top hits QUIT, which saves its value and stops the game.
		Click(1036, 432);
		Assert.Equal("no8", PlayerPrefs.GetString("reload"));
		Assert.False(Application.isPlaying);
	}

	[Fact]
	public void ViewChoiceIsSavedAndRestoredAtTheNextStart()
	{
		foreach (var (x, saved, camera) in new[] { (556f, "2D", "Camera2D"), (940f, "3D", "Camera3D"), (1324f, "3DD", "Camera3DD") })
		{
			Open(1);
			// y 594 is 486 px from the top, the row of view buttons; x picks 2D, 3D or Dron.
			Click(x, 594);
			Assert.Equal(saved, PlayerPrefs.GetString("Graphic"));
			Assert.Equal(new[] { camera }, EnabledCameras());
			// Program.Open, unlike this class's Open, keeps the prefs file, so the reopened race
			// restores the saved view after one step.
			Program.Open(1);
			Run(0.02f);
			Assert.Equal(new[] { camera }, EnabledCameras());
		}
	}

	[Fact]
	public void PressStartsTheCarAndSpeedGrowsByTheBandsUpTo130()
	{
		Player car = Racing();
		// Holding for 1 s starts the car at 3. After release the speed still climbs 3, 33, 55, 70
		// within 1.2 s.
		Input.mouseButton = true;
		Run(1);
		Assert.Equal(1, car.drive);
		Assert.Equal(3, car.Speed);
		Input.mouseButton = false;
		Assert.Equal(new[] { 3f, 33, 55, 70 }, Speeds(() => car.Speed, 1.2f).Take(4));
		Assert.True(car.transform.position.x > farAway.x + 20);
		float shown = float.Parse(Text("GUI_Speed").Replace(" km/h", ""));
		// Pitch follows the shown speed over 20: 130 km/h gives 6.5.
		Assert.Equal(shown / 20, car.GetComponent<AudioSource>().pitch, 0.03f);
		Assert.Matches(@"^\d+:\d\d:\d\d\d$", Text("GUI_Time"));
		// A tilted car is set level and back to height 2.3876 within one step, keeping only its
		// heading.
		car.transform.eulerAngles = new Vector3(30, 90, 85);
		Run(0.02f);
		Assert.Equal(new Vector3(0, 2.3876f, 0), new Vector3(car.transform.eulerAngles.x, car.transform.position.y, car.transform.eulerAngles.z));

		car.Speed = 125;
		Run(3);
		Assert.Equal("130 km/h", Text("GUI_Speed"));
		Assert.Equal(6.5f, car.GetComponent<AudioSource>().pitch);
	}

	[Fact]
	public void KeysAndTouchesOnTheButtonsSteerAndCostSpeed()
	{
		Player car = Racing();
		car.drive = 1;
		car.Speed = 100;
		// Each input is held 0.5 s. E turns the heading from 90 to 140 and Q turns it back. A
		// touch at x 1700 is on the right button (1632 to 1824 px), 190 is on the left one (96 to
		// 288 px), and 960 is on neither, leaving 90.
		foreach (var (key, touch, heading) in new[] { (KeyCode.E, 0f, 140f), (KeyCode.Q, 0f, 90f) , (default, 1700f, 140f), (default, 190f, 90f), (default, 960f, 90f) })
		{
			if (touch == 0) Input.keys.Add(key);
			else Input.touches = new[] { new Touch { position = new Vector2(touch, 150) } };
			Run(0.5f);
			Input.keys.Clear();
			Input.touches = new Touch[0];
			Assert.Equal(heading, car.transform.eulerAngles.y, 0.5f);
		}
		Assert.True(car.Speed < 100);
		// Each pair is a speed before and after one call, so the loss shrinks with speed: 125
		// loses 1.7, 40 loses 0.1 and 20 loses nothing.
		foreach (var (before, after) in new[] { (125f, 123.3f), (100f, 99.5f), (80f, 79.7f), (60f, 59.8f), (40f, 39.9f), (20f, 20f) })
		{
			car.Speed = before;
			car.ChamujeNaZakretach();
			Assert.Equal(after, car.Speed, 0.001f);
		}
	}

	[Fact]
	public void BandOrTapeEndsTheRun()
	{
		foreach (string name in new[] { "Band", "TASMA" })
		{
			StringWriter log = new StringWriter();
			Console.SetOut(log);
			Player car = Racing();
			car.Speed = 100;
			Touch(car.gameObject, name);
			Assert.Equal("End", car.Game);
			// The crash turns the motor 90 degrees about z and zeroes the speed; the captured log
			// shows the alarm and the vibration.
			Assert.Equal(90, car.motor.localEulerAngles.z, 0.01f);
			Assert.Equal(0, car.Speed);
			Assert.Contains("PlayOneShot alarm_sound", log.ToString());
			Assert.Contains("Handheld.Vibrate", log.ToString());
			Assert.Contains("START", GUI.buttons);
		}
	}

	[Fact]
	public void ComputerCarOrGrassHalvesSpeedOnceASecondAndTheHoleQuarters()
	{
		Player car = Racing();
		car.Speed = 100;
		// PC1 halves 100 to 50 and counts one vibration, and a second hit within the second is
		// ignored. Grass a second later halves again. PC1 after another second takes 25 to 20, not
		// 12.5, and Dziura quarters 20 to 5.
		Touch(car.gameObject, "PC1");
		Assert.Equal(50, car.Speed);
		Assert.Equal(1, car.one_vibration);
		Touch(car.gameObject, "PC1");
		Assert.Equal(50, car.Speed);
		Run(1);
		Touch(car.gameObject, "Grass");
		Assert.Equal(25, car.Speed);
		Run(1);
		Touch(car.gameObject, "PC1");
		Assert.Equal(20, car.Speed);
		Touch(car.gameObject, "Dziura");
		Assert.Equal(5, car.Speed);
	}

	[Fact]
	public void CheckpointCountsOnceInFiveSecondsAndTheFifthEndsTheRace()
	{
		Player car = Racing();
		for (int lap = 1; lap <= 4; lap++)
		{
			// Two touches back to back count one lap; the 5 s wait lets the next one count.
			Touch(car.gameObject, "CHECKPOINT");
			Touch(car.gameObject, "CHECKPOINT");
			Assert.Equal(lap + "/4", Text("GUI_Lap"));
			Run(5);
		}
		Touch(car.gameObject, "CHECKPOINT");
		Assert.Equal("End", car.Game);
		Assert.Equal("4/4", Text("GUI_Lap"));
	}

	[Fact]
	public void ComputerCarsWaitThenLapTheWholeRingUntilSixAndCrawl()
	{
		Open(1);
		PC[] cars = { PC1, GameObject.Find("PC2").GetComponent<PC>() };
		// The computer cars set off between 4.7 and 5.6 s after opening.
		Run(4.7f);
		Assert.All(cars, car => Assert.Equal(0, car.drive));
		Run(0.9f);
		Assert.All(cars, car => Assert.Equal(1, car.drive));
		List<string> targets = new List<string> { "CH1" };
		// Up to 20000 steps, 400 s of game time, or until PC1 reaches End.
		for (int i = 0; i < 20000 && PC1.Game != "End"; i++)
		{
			Run(0.02f);
			if (PC1.target.gameObject.name != targets.Last()) targets.Add(PC1.target.gameObject.name);
		}
		Assert.Equal(6, PC1.Lap);
		// At least 31 targets in strict CH1 to CH6 order means five full laps plus the first
		// checkpoint of a sixth.
		Assert.True(targets.Count >= 31);
		Assert.Equal(targets.Select((name, i) => "CH" + (i % 6 + 1)), targets);
		// The car stays at grid height 0.59 with no pitch or roll.
		Assert.Equal(new[] { 0.59f, 0, 0 }, new[] { PC1.transform.position.y, MathF.Round(PC1.transform.rotation.x, 3), MathF.Round(PC1.transform.rotation.z, 3) });
		Vector3 before = PC1.transform.position;
		Run(2);
		// After the end it still moves, 5 to 15 units in 2 s.
		Assert.InRange(Distance(before, PC1.transform.position), 5, 15);
	}

	[Fact]
	public void ComputerCarSpeedChangesByTheBandsOnStraightsAndTurnsAndKeepsTo130()
	{
		Open(1);
		PC car = PC1;
		Touch(car.gameObject, "Band");
		Assert.Equal(20, car.moveSpeed);
		Touch(car.gameObject, "Dziura");
		Assert.Equal(0, car.moveSpeed);
		Run(5.6f);
		// With OdchylenieV3 zeroed and the target 100000 units ahead, the car runs straight for
		// each heading tried.
		car.OdchylenieV3 = new Vector3(0, 0, 0);
		car.target = new GameObject("Far").transform;
		// Heading 0 climbs 4.5, 34.5, 56.5, 71.5, and heading 90 falls 110, 100, 90.
		foreach (var (heading, speeds) in new[] { (0f, new[] { 4.5f, 34.5f, 56.5f, 71.5f }), (90f, new[] { 110f, 100, 90 }) })
		{
			car.transform.position = new Vector3(0, 0.59f, -2000);
			car.transform.rotation = Quaternion.Euler(0, heading, 0);
			car.target.position = car.transform.position + car.transform.forward * 100000;
			Run(0.02f);
			car.moveSpeed = speeds[0];
			Assert.Equal(speeds, Speeds(() => car.moveSpeed, 2.2f).Take(speeds.Length));
		}
		car.transform.rotation = Quaternion.identity;
		car.target.position = car.transform.position + car.transform.forward * 100000;
		Run(0.02f);
		car.moveSpeed = 125;
		Run(5);
		// From 125, after 5 s the speed only takes the values 130 and 131.
		Assert.Equal(new[] { 130f, 131 }, Speeds(() => car.moveSpeed, 2).Distinct().OrderBy(speed => speed));
	}

	[Fact]
	public void FollowCamerasEaseBehindAndAboveThePlayerAndLookAtIt()
	{
		Transform car = Racing().transform;
		Transform near = GameObject.Find("Camera3D").transform, drone = GameObject.Find("Camera3DD").transform;
		Run(0.02f);
		// The cameras start from their grid places, so one step after the car moves away the near
		// view is still over 100 from its spot. By 3 s the near view sits 6 behind and 3 above,
		// and the drone 20 behind and 15 above, in the car's own axes.
		Assert.True(Distance(near.position, car.TransformPoint(0, 3, -6)) > 100);
		Run(3);
		Assert.Equal(0, Distance(near.position, car.TransformPoint(0, 3, -6)), 0.01f);
		Assert.Equal(0, Distance(drone.position, car.TransformPoint(0, 15, -20)), 0.01f);
		float LookError() => Distance(near.forward, (car.position - near.position) * (1 / Distance(car.position, near.position)));
		Assert.Equal(0, LookError(), 0.001f);
		// With smoothing off, a camera reset to identity looks straight at the car again after one
		// step.
		near.GetComponent<Camera>().smoothRotation = false;
		near.rotation = Quaternion.identity;
		Run(0.02f);
		Assert.Equal(0, LookError(), 0.001f);
	}

	[Fact]
	public void TouchButtonsAreSizedAndPlacedFromScreenPercentages()
	{
		Open(1);
		Run(0.02f);
		GUITexture left = GameObject.Find("Left").GetComponent<GUITexture>(), right = GameObject.Find("Right").GetComponent<GUITexture>();
		// 10 % of 1920 gives a 192 px square, and positions 85 and 5 become 0.85 and 0.05 of the
		// screen.
		Assert.Equal(new Rect(0, 0, 192, 192), left.pixelInset);
		Assert.Equal(new Vector3(0.85f, 0.05f, 0), right.transform.position);
		// The right button spans 1632 to 1824 across and 54 to 246 up, so (1820, 60) hits and
		// (1700, 250) misses. The left one spans 96 to 288 across.
		Assert.True(left.HitTest(new Vector2(100, 240)) && right.HitTest(new Vector2(1820, 60)));
		Assert.False(left.HitTest(new Vector2(300, 100)) || right.HitTest(new Vector2(1700, 250)));
	}

	[Fact]
	public void GroundAndWallTexturesTileByTheirScale()
	{
		Open(1);
		Run(0.02f);
		// 0.667 tiles per unit of scale: 266.8 across the 400-unit ground and 13.34 up the 20-unit
		// wall.
		Assert.Equal(new Vector2(400 * 0.667f, 400 * 0.667f), GameObject.Find("Ground").GetComponent<Renderer>().material.mainTextureScale);
		Assert.Equal(new Vector2(400 * 0.667f, 20 * 0.667f), GameObject.Find("Wall").GetComponent<Renderer>().material.mainTextureScale);
	}
}
