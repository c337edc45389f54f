/*
 * Replays a text script of timed input against a scene built in code and prints what it shows.
 * Main picks the scene and the script path from the arguments, Run feeds each due line to Engine
 * before stepping a frame, and Screen renders the live objects and the game's static fields as
 * text. The exit code is 2 for wrong usage, 1 if Engine counted any exception, else 0.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// The host's part: builds the scene, feeds the timed input script to the player loop, and prints
/// the log and, on "show", the screen. Usage: [guitest] SCRIPT [--src NAME]
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		// --src and its value are taken out first, wherever they stand, so that the optional
		// guitest word and the single script path can then be checked by position.
		var rest = new List<string>(args);
		int src = rest.IndexOf("--src");
		if (src >= 0) {
			Application.srcValue = rest[src + 1];
			rest.RemoveRange(src, 2);
		}
		bool guitest = rest.Count > 0 && rest[0] == "guitest";
		if (guitest) rest.RemoveAt(0);
		if (rest.Count != 1) {
			Console.Error.WriteLine("usage: dotnet run --project example -- [guitest] SCRIPT [--src NAME]");
			return 2;
		}
		if (guitest) SceneBuilder.BuildGuiTest();
		else SceneBuilder.BuildGame();
		Run(File.ReadAllLines(rest[0]));
		return Engine.ExceptionCount == 0 ? 0 : 1;
	}

	/// <summary>Runs the script: "&lt;seconds&gt; press|down|up KEY", "type TEXT", "click X Y", "show", "quit".</summary>
	public static void Run(IEnumerable<string> script)
	{
		// Blank lines and lines starting with # are dropped. Each line splits into at most three
		// parts (time, command and the rest), so the text after type keeps its spaces. OrderBy is
		// stable, so lines with the same time keep their file order.
		var lines = script.Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#"))
			.Select(l => l.Split(new[] { ' ' }, 3)).OrderBy(p => Number(p[0])).ToList();
		// The run ends one second after the last command, e.g. a last line at 2.5 gives end 3.5;
		// an empty script runs for one second.
		float end = lines.Count > 0 ? Number(lines[lines.Count - 1][0]) + 1 : 1;
		int next = 0;
		bool quit = false;
		while (!quit && !Engine.QuitRequested && Time.time < end) {
			bool show = false;
			// All lines due by now are fed before this frame; the 1e-4 slack lets a line fire on
			// the frame whose float time falls just short of its time.
			for (; next < lines.Count && Number(lines[next][0]) <= Time.time + 1e-4f; next++) {
				string[] l = lines[next];
				string arg = l.Length > 2 ? l[2] : "";
				switch (l[1]) {
					case "press": Engine.Press(arg); break;
					case "down": Engine.KeyDown(arg); break;
					case "up": Engine.KeyUp(arg); break;
					case "type": Engine.Type(arg); break;
					case "click": Engine.Click(Number(arg.Split(' ')[0]), Number(arg.Split(' ')[1])); break;
					case "show": show = true; break;
					case "quit": quit = true; break;
					default: throw new FormatException("unknown command: " + string.Join(" ", l));
				}
			}
			// quit leaves before Step, so input fed in the same batch is never stepped.
			if (quit) break;
			Engine.Step();
			// Printed after Step, so the screen shows the frame that took this batch of input.
			if (show) Console.WriteLine(Screen());
		}
		Engine.Quit();
	}

	/// <summary>
	/// Invariant culture, so 0.5 parses alike under any locale.
	/// </summary>
	static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	static IEnumerable<T> Visible<T>() where T : Behaviour
	{
		// Disabled behaviours are left out of the print.
		return UnityEngine.Object.FindObjectsOfType(typeof(T)).Cast<T>().Where(b => b.enabled);
	}

	/// <summary>What the screen shows: GUI texts, textures, images, what OnGUI drew, and the game's statics.</summary>
	public static string Screen()
	{
		var s = new System.Text.StringBuilder();
		var score = UnityEngine.Object.FindObjectOfType(typeof(GameManager)) as GameManager;
		s.AppendLine(string.Format(CultureInfo.InvariantCulture, "--- screen at {0:0.00} s", Time.time));
		if (score != null) s.AppendLine("score: " + score.scoreText.text);
		foreach (GUIText t in Visible<GUIText>().Where(t => t.text != ""))
			s.AppendLine("  GUIText " + t.name + " \"" + t.text.Replace("\n", "\\n") + "\" " + t.color);
		foreach (GUITexture t in Visible<GUITexture>())
			s.AppendLine("  GUITexture " + t.name + " " + (t.texture != null ? t.texture.name : "-") + " " + t.pixelInset + " at " + t.transform.position);
		foreach (UnityEngine.UI.Image i in Visible<UnityEngine.UI.Image>())
			s.AppendLine("  Image " + i.name + " " + (i.sprite != null ? i.sprite.name : "-"));
		// GUI.Drawn is cleared by GUI.BeginFrame, so it lists only what was drawn since the last
		// frame began.
		foreach (GUI.Drawing d in GUI.Drawn) s.AppendLine("  OnGUI " + d);
		s.AppendLine("  sounds: " + string.Join(", ", Visible<AudioSource>().Where(a => a.isPlaying).Select(a => a.name + " " + a.clip.name)));
		if (Camera.main != null) s.AppendLine("  camera at " + Camera.main.transform.position);
		var town = UnityEngine.Object.FindObjectOfType(typeof(CombineMeshes)) as CombineMeshes;
		if (town != null) s.AppendLine("  combined town mesh: " + town.GetComponent<MeshFilter>().mesh.vertices.Length + " vertices");
		s.AppendLine("  biomass at: " + string.Join(" ", GameObject.FindGameObjectsWithTag("BioMass").Select(b => b.transform.position)));
		s.Append(string.Format(CultureInfo.InvariantCulture,
			"  Stage={0} Level={1} energy={2:0.000} consumption={3:0.000} CO2={4:0.000} ECoal={5:0.000} EWind={6:0.000} EBio={7:0.000} windStrength={8} gear={9} NoOfProtest={10} EndReason={11}",
			GameManager.Stage, GameManager.Level, GameManager.energy, GameManager.consumption, GameManager.CO2, GameManager.ECoal,
			GameManager.EWind, GameManager.EBio, GameManager.windStrength, WindEnergy.gear, Citizen.NoOfProtest, GameManager.EndReason ?? "-"));
		return s.ToString();
	}
}
