using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test a job of shared/JOBS.md, and the rules those jobs rest on, through the example's scenes
/// and the engine stand-in's frame step with a fixed frame time of 0.02 s.
/// </summary>
public class Jobs
{
	static Player player => GameObject.Find("Player").GetComponent<Player>();
	static PC PC1 => GameObject.Find("PC1").GetComponent<PC>();
	static readonly Vector3 farAway = new Vector3(0, 2.3876f, -1000);

	static void Open(int level, string prefs = "")
	{
		File.WriteAllText("PlayerPrefs.txt", prefs);
		Input.keys.Clear();
		Input.touches = new Touch[0];
		Input.mouseButton = Input.mouseButtonDown = false;
		Program.Open(level);
	}

	static void Run(float seconds)
	{
		for (int i = 0; i < Math.Round(seconds / 0.02f); i++) Application.Step(0.02f);
	}

	static void Click(float x, float y)
	{
		Input.mouseButton = Input.mouseButtonDown = true;
		Input.mousePosition = new Vector3(x, y, 0);
		Run(0.02f);
		Input.mouseButton = Input.mouseButtonDown = false;
	}

	// Puts the object onto another for a frame, then back where it was.
	static void Touch(GameObject obj, string name)
	{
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
}
