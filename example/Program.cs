/*
 * Runs the game without a window, driven by standard input. Open loads a level. Each input line is
 * parsed by Hold into keys, touches, a click and a held mouse. Frames are then stepped in real
 * time for that line's seconds, and a Status line is printed. Intro and Race build the two scenes
 * in code, and Application.Step calls them when a pending load completes at the end of a step.
 * Race sets the shared loaded flag, so that Frame prints a one-off report of the touch buttons and
 * texture scales a step later.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using UnityEngine;

/// <summary>
/// The host: builds the intro (level 0) and the race (level 1) in code, holds the input of each line
/// of standard input for its seconds, runs frames in real time and prints what the game shows.
/// </summary>
public static class Program
{
	const float R = 150; // radius of the ring track's middle line
	/// <summary>
	/// Names of the three view objects; Status reports the first one whose engine camera is
	/// enabled.
	/// </summary>
	static readonly string[] cameras = { "Camera2D", "Camera3D", "Camera3DD" };
	/// <summary>
	/// Set by Race while the race scene is built and cleared by the next Frame, which then prints
	/// its one-off report.
	/// </summary>
	static bool loaded;
	/// <summary>
	/// Sum of every step Frame has made; it is never reset, so it keeps counting across level
	/// loads.
	/// </summary>
	static double time;

	public static void Main()
	{
		// Invariant culture makes double.Parse and float.Parse read values such as 0.5, and makes
		// the printed numbers use a dot whatever the machine's locale.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Open(0);
		Stopwatch clock = Stopwatch.StartNew();
		string line;
		// Stops at the end of input, or once the game quits, since Application.Quit clears
		// isPlaying.
		while (Application.isPlaying && (line = Console.ReadLine()) != null)
		{
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			// Blank lines are skipped. Otherwise the first word must be seconds: "2 mouse touch
			// 1700 150" holds the mouse and a touch at (1700, 150) for two seconds.
			if (words.Length == 0) continue;
			bool mouse = Hold(words);
			// end is fixed from the clock now, so the line lasts its seconds of wall time however
			// long the frames take.
			double last = clock.Elapsed.TotalSeconds, end = last + double.Parse(words[0]);
			while (Application.isPlaying && last < end)
			{
				// The sleep paces frames near real time; each step is the measured gap, so a slow
				// frame gets a larger deltaTime.
				Thread.Sleep(15);
				// Capping at end makes the line's steps telescope to exactly its seconds, even
				// when the last sleep overshoots.
				double now = Math.Min(clock.Elapsed.TotalSeconds, end);
				Frame((float)(now - last));
				last = now;
				// After the first frame the click is over. The button stays held only if the line
				// said mouse, and the press is cleared so GUI buttons see one click.
				Input.mouseButton = mouse;
				Input.mouseButtonDown = false;
			}
			Status();
		}
	}

	/// <summary>
	/// Loads a level as the game starts: a 1920 x 1080 screen and the first frame step of zero time.
	/// </summary>
	public static void Open(int level)
	{
		Screen.width = 1920;
		Screen.height = 1080;
		// Levels are registered and isPlaying set again on every Open, so a game that has quit can
		// be opened again.
		Application.levels = new Action[] { Intro, Race };
		Application.isPlaying = true;
		loaded = false;
		// The load is only pending here. Frame(0) runs a zero-time step whose end clears the scene
		// and builds the level, and its scripts Start on the step after.
		Application.LoadLevel(level);
		Frame(0);
	}

	static void Frame(float deltaTime)
	{
		// first is true only on the frame after Race built the scene. That step is the first in
		// which the race's scripts run, so the report is printed after it.
		bool first = loaded;
		loaded = false;
		time += deltaTime;
		Application.Step(deltaTime);
		if (!first) return;
		foreach (string name in new[] { "Left", "Right" })
		{
			GameObject button = GameObject.Find(name);
			Rect inset = button.GetComponent<GUITexture>().pixelInset;
			Vector3 position = button.transform.position;
			Console.WriteLine($"{name} button: position ({position.x:F2}, {position.y:F2}) pixelInset ({inset.x}, {inset.y}, {inset.width}, {inset.height})");
		}
		foreach (string name in new[] { "Ground", "Wall" })
			Console.WriteLine($"{name}: texture scale {GameObject.Find(name).GetComponent<Renderer>().material.mainTextureScale}");
	}

	// SECONDS [mouse] [E] [Q] [touch X Y]... [click X Y]; returns whether the mouse is held.
	static bool Hold(string[] words)
	{
		// Keys, touches and the click are rebuilt for every line, so nothing held on one line
		// carries to the next.
		List<Touch> touches = new List<Touch>();
		Input.keys.Clear();
		Input.mouseButtonDown = false;
		for (int i = 1; i < words.Length; i++)
		{
			if (words[i] == "E") Input.keys.Add(KeyCode.E);
			if (words[i] == "Q") Input.keys.Add(KeyCode.Q);
			// E and Q take no numbers. touch and click each read the next two words as X and Y in
			// screen pixels, origin bottom left, and i += 2 skips them.
			if (words[i] != "touch" && words[i] != "click") continue;
			Vector2 point = new Vector2(float.Parse(words[i + 1]), float.Parse(words[i + 2]));
			if (words[i] == "touch") touches.Add(new Touch { position = point });
			else
			{
				// Several clicks on one line leave only the last position, as there is one mouse.
				Input.mouseButtonDown = true;
				Input.mousePosition = new Vector3(point.x, point.y, 0);
			}
			i += 2;
		}
		Input.touches = touches.ToArray();
		// "mouse" anywhere on the line holds the button for all its frames; a click alone holds it
		// only for the first frame.
		bool mouse = words.Contains("mouse");
		Input.mouseButton = Input.mouseButtonDown || mouse;
		return mouse;
	}

	static void Status()
	{
		string status = $"t={time:F1}s level {Application.loadedLevel}";
		GameObject car = GameObject.Find("Player");
		// The intro has no Player, so only the time and level are printed there.
		if (car != null)
		{
			Player player = car.GetComponent<Player>();
			// FirstOrDefault gives null when no view is enabled, and view?.name then prints empty.
			GameObject view = cameras.Select(GameObject.Find).FirstOrDefault(camera => camera.GetComponent<UnityEngine.Camera>().enabled);
			status += $" | Game {player.Game} | menu [{string.Join(" ", GUI.buttons)}] | lap {Text("GUI_Lap")} | speed {Text("GUI_Speed")}"
				+ $" | time {Text("GUI_Time")} | pitch {car.GetComponent<AudioSource>().pitch:F2} | view {view?.name} at {view?.transform.position}"
				+ $" | player at {car.transform.position} heading {car.transform.eulerAngles.y:F0}"
				+ $" | lights {(GameObject.Find("Lights") != null ? "standing" : "gone")}";
			foreach (string name in new[] { "PC1", "PC2" })
			{
				PC pc = GameObject.Find(name).GetComponent<PC>();
				status += $" | {name} lap {pc.Lap} target {pc.target.gameObject.name} speed {pc.moveSpeed:F1}";
			}
		}
		Console.WriteLine(status);
	}

	static string Text(string name) => GameObject.Find(name).GetComponent<GUIText>().text;

	static void Intro()
	{
		Console.WriteLine("Level 0 loaded: intro");
		// The intro is one object with a LoadLevel script. With these values the tests find level
		// 1 loaded between 2.9 and 3.1 s after opening.
		LoadLevel load = new GameObject("Intro").AddComponent<LoadLevel>();
		load.x = 1;
		load.time = 3;
	}

	/// <summary>
	/// A ring of radius R round the grass, checkpoints CH1 to CH6 on it, the grid at its south point
	/// with the cars heading +x (the ring runs counter-clockwise seen from above), barriers outside.
	/// </summary>
	static void Race()
	{
		Console.WriteLine("Level 1 loaded: race");
		// Makes the next Frame print the one-off report.
		loaded = true;
		// Index 0 stays empty so that CH i is checkpoints[i]. CH i sits at 60 i − 30 degrees: CH1
		// at 30, CH6 at 330.
		Transform[] checkpoints = new Transform[7];
		for (int i = 1; i <= 6; i++) checkpoints[i] = Sphere("CH" + i, OnRing(R, 60 * i - 30), 20, true).transform;
		Sphere("START", OnRing(R, 0), 30, true);
		Sphere("CHECKPOINT", OnRing(R, 0), 30, true);
		Sphere("Dziura", OnRing(R, 60), 4, true);
		Sphere("TASMA", OnRing(R + 18, 180), 4, false);
		Sphere("Grass", OnRing(0, 0), R - 40, false).tag = "trawa";
		// 36 spheres every 10 degrees at radius 190 lie about 33.1 apart (2 × 190 × sin 5°). That
		// is less than the 34 of two radii, so they overlap into a closed band.
		for (int i = 0; i < 36; i++) Sphere("Band", OnRing(R + 40, 10 * i), 17, false).tag = "band";

		// The car starts 40 units before the centre of START and CHECKPOINT. With radii 30 and 2
		// that leaves 8 units clear, so neither is entered on the first step.
		GameObject car = Sphere("Player", new Vector3(-40, 2.3876f, -R), 2, false);
		// Yaw 90 turns forward from +z to +x, the ring's counter-clockwise direction at its south
		// point.
		car.transform.rotation = Quaternion.Euler(0, 90, 0);
		car.AddComponent<AudioSource>();
		Player player = car.AddComponent<Player>();
		player.myTransform = car.transform;
		player.motor = new GameObject("Motor").transform;
		player.BUTTON_STYLE = new GUIStyle();
		player.alarm_sound = new AudioClip { name = "alarm_sound" };
		player.left_button = Button("Left", 5);
		player.right_button = Button("Right", 85);
		for (int i = 1; i <= 2; i++)
		{
			// PC1 at z = −160 and PC2 at z = −140 sit 10 units either side of the player. With the
			// height gap they are about 10.2 apart, more than the 4 of two radii.
			GameObject pcCar = Sphere("PC" + i, new Vector3(-40, 0.59f, -R - 30 + 20 * i), 2, false);
			pcCar.tag = "PC";
			pcCar.transform.rotation = Quaternion.Euler(0, 90, 0);
			PC pc = pcCar.AddComponent<PC>();
			pc.myTransform = pcCar.transform;
			pc.target = pc.CH1 = checkpoints[1];
			(pc.CH2, pc.CH3, pc.CH4, pc.CH5, pc.CH6) = (checkpoints[2], checkpoints[3], checkpoints[4], checkpoints[5], checkpoints[6]);
		}

		// Pitch 90 turns forward from +z to straight down, so this view looks onto the ring from
		// 400 up; it starts disabled.
		GameObject top = new GameObject("Camera2D");
		top.AddComponent<UnityEngine.Camera>().enabled = false;
		top.transform.position = new Vector3(0, 400, 0);
		top.transform.rotation = Quaternion.Euler(90, 0, 0);
		// Follow returns the engine camera, whose enabled picks the shown view: the near view on,
		// the high one off.
		Follow("Camera3D", car.transform, 6, 3).enabled = true;
		Follow("Camera3DD", car.transform, 20, 15).enabled = false;
		foreach (string name in new[] { "GUI_Lap", "GUI_Speed", "GUI_Time" }) new GameObject(name).AddComponent<GUIText>();

		GameObject ground = new GameObject("Ground");
		// The tests expect the tiling scripts to give 0.667 tiles per unit of scale, e.g. 266.8
		// across this 400-unit ground.
		ground.transform.localScale = new Vector3(400, 1, 400);
		ground.AddComponent<Renderer>();
		ground.AddComponent<TextureTilingXZ>();
		GameObject wall = new GameObject("Wall");
		wall.transform.localScale = new Vector3(400, 20, 1);
		wall.AddComponent<Renderer>();
		wall.AddComponent<TextureTilingXY>();
		// The tests find this object gone between 4.9 and 5.1 s after opening.
		new GameObject("Lights").AddComponent<Destroy>();
	}

	// A point at the computer cars' height on a ring round the middle, at an angle counted from the grid.
	static Vector3 OnRing(float ring, float degrees)
	{
		// 0 degrees gives (0, −ring) on the x–z plane, the south point, and 90 gives (ring, 0), so
		// angles grow counter-clockwise seen from above.
		float angle = degrees * MathF.PI / 180;
		return new Vector3(ring * MathF.Sin(angle), 0.59f, -ring * MathF.Cos(angle));
	}

	static GameObject Sphere(string name, Vector3 position, float radius, bool isTrigger)
	{
		GameObject sphere = new GameObject(name);
		sphere.transform.position = position;
		Collider collider = sphere.AddComponent<Collider>();
		collider.radius = radius;
		collider.isTrigger = isTrigger;
		return sphere;
	}

	static GUITexture Button(string name, float x_position)
	{
		GameObject button = new GameObject(name);
		GuiPositioner positioner = button.AddComponent<GuiPositioner>();
		// Positions are screen percentages: 85 puts the right button at 0.85 × 1920 = 1632 px. The
		// tests find x_scale 10 making it 192 px wide.
		positioner.x_position = x_position;
		positioner.y_position = 5;
		positioner.x_scale = 10;
		return button.AddComponent<GUITexture>();
	}

	static UnityEngine.Camera Follow(string name, Transform target, float distance, float height)
	{
		GameObject view = new GameObject(name);
		// The view starts behind the grid car along −x at its follow distance and height; the
		// script eases it from there.
		view.transform.position = new Vector3(-40 - distance, height, -R);
		// Unqualified Camera is the game's follow script, since a type in the global namespace
		// wins over one imported by using. The engine camera added below only carries the enabled
		// flag.
		Camera follow = view.AddComponent<Camera>();
		follow.target = target;
		follow.distance = distance;
		follow.height = height;
		return view.AddComponent<UnityEngine.Camera>();
	}
}
