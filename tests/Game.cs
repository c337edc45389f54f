using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Builds the game scene through the example's builder and drives it by keys.</summary>
static class Game
{
	public static GameManager Manager { get { return Find<GameManager>(); } }
	public static T Find<T>() where T : UnityEngine.Object { return (T)UnityEngine.Object.FindObjectOfType(typeof(T)); }

	/// <summary>A new scene, with PlayerPrefs in a new temporary file unless one is given.</summary>
	public static void Build(string prefs = null)
	{
		Engine.LogWriter = line => { };
		PlayerPrefs.Path = prefs ?? Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json");
		Application.srcValue = "";
		SceneBuilder.BuildGame();
	}

	/// <summary>No protest: the jobs under test are not the town's supply.</summary>
	public static void PatientTown()
	{
		foreach (Citizen c in UnityEngine.Object.FindObjectsOfType(typeof(Citizen))) c.satisfactionLimit = 2;
	}

	public static void Run(float seconds) { Engine.Run(seconds); }
	public static void Press(string key) { Engine.Press(key); Engine.Step(); }

	/// <summary>Steps until the condition holds; fails after the given simulated seconds.</summary>
	public static void WaitFor(Func<bool> condition, float seconds = 30)
	{
		float end = Time.time + seconds;
		while (!condition()) {
			Assert.True(Time.time < end, "timed out");
			Engine.Step();
		}
	}

	/// <summary>Holds the key down until the condition holds, then lets it go.</summary>
	public static void Hold(string key, Func<bool> until, float seconds)
	{
		Engine.KeyDown(key);
		WaitFor(until, seconds);
		Engine.KeyUp(key);
	}

	public static readonly string[] IntroKeys = { "space", "space", "space", "space", "w", "s", "space", "right", "space" };

	/// <summary>From the attract loop into a level: space, then each intro key once the camera is there.</summary>
	public static void StartGame(Action eachFrame = null)
	{
		WaitFor(() => GameManager.Stage == 1);
		Press("space");
		var zoom = Find<CameraZoom>();
		for (int i = 0; i < IntroKeys.Length; i++) {
			WaitFor(() => { if (eachFrame != null) eachFrame(); return GameManager.textCounter == i + 1 && zoom.done(); });
			Press(IntroKeys[i]);
		}
		WaitFor(() => { if (eachFrame != null) eachFrame(); return GameManager.Stage == 3; }, 1);
	}

	public static string Sprite(string name)
	{
		var image = GameObject.Find(name).GetComponent<UnityEngine.UI.Image>();
		return image.enabled && image.sprite != null ? image.sprite.name : null;
	}
}
