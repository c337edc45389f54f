// Stand-in for the engine's player loop and its services (Time, Input, Application, Screen,
// Debug, PlayerPrefs, Resources), with a small control surface (Engine) for the example and the
// tests: step frames, press keys, type, click, quit, clear the scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Object> toDestroy = new List<Object>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		internal static readonly HashSet<string> held = new HashSet<string>(), pressed = new HashSet<string>(), tapped = new HashSet<string>();
		internal static string typed = "";
		internal static Vector2? click;
		internal static float time, deltaTime, unscaledTime;
		static float fixedTime;
		static int frame;

		public const float FixedStep = 0.02f;
		/// <summary>Simulated seconds per frame.</summary>
		public static float FrameTime = 1 / 60f;
		/// <summary>Set once the first frame has begun: objects made before it wake then.</summary>
		public static bool Running { get; private set; }
		/// <summary>Exceptions thrown by callbacks and coroutines, each logged and survived.</summary>
		public static int ExceptionCount { get; private set; }
		public static bool QuitRequested { get; internal set; }
		public static readonly List<string> Logged = new List<string>();
		/// <summary>Where log lines go besides Logged; standard output by default.</summary>
		public static Action<string> LogWriter = Console.WriteLine;

		internal static void Register(GameObject g) { objects.Add(g); }
		internal static List<GameObject> ActiveObjects() { return objects.Where(g => g.activeInHierarchy).ToList(); }
		static List<MonoBehaviour> Behaviours() { return ActiveObjects().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList(); }
		static IEnumerable<GameObject> Tree(GameObject g) { return new[] { g }.Concat(g.transform.Cast<Transform>().SelectMany(t => Tree(t.gameObject))); }

		/// <summary>Takes an object tree out of the scene, as an asset that Instantiate copies.</summary>
		public static void MakePrefab(GameObject root) { foreach (GameObject g in Tree(root)) g.inScene = false; }

		internal static bool IsNamed(Type t, string name)
		{
			for (; t != null; t = t.BaseType) if (t.Name == name) return true;
			return false;
		}

		internal static MethodInfo FindMethod(Type type, string name)
		{
			string key = type.FullName + "." + name;
			MethodInfo m;
			if (!methods.TryGetValue(key, out m)) {
				for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name);
				methods[key] = m;
			}
			return m;
		}

		internal static void Report(Exception e, string where)
		{
			if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			ExceptionCount++;
			Print("Exception in " + where + ": " + e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}

		internal static void Print(string line)
		{
			Logged.Add(line);
			LogWriter(string.Format(System.Globalization.CultureInfo.InvariantCulture, "[{0,7:0.000}] {1}", time, line));
		}

		// Calls a message on a behaviour; an exception is logged and ends only this call.
		internal static void Call(Component b, string message, params object[] args)
		{
			MethodInfo m = FindMethod(b.GetType(), message);
			if (m == null) return;
			try {
				object result = m.Invoke(b, m.GetParameters().Length == 0 ? null : args);
				if (result is IEnumerator && b is MonoBehaviour) StartCoroutine((MonoBehaviour)b, (IEnumerator)result, null);
			} catch (Exception e) { Report(e, b.GetType().Name + "." + message); }
		}

		// Brings the behaviours of an object tree in line with its active state, as the engine does on
		// activation: Awake once, OnEnable/OnDisable on each change, coroutines stopped when inactive.
		internal static void Refresh(GameObject g)
		{
			if (!Running || ReferenceEquals(g, null)) return;
			bool active = g.activeInHierarchy;
			foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList()) {
				if (active && !b.awoken) { b.awoken = true; Call(b, "Awake"); }
				bool on = g.activeInHierarchy && b.enabled && !b.IsDestroyed;
				if (on && !b.enableCalled) { b.enableCalled = true; Call(b, "OnEnable"); }
				else if (!on && b.enableCalled) { b.enableCalled = false; Call(b, "OnDisable"); }
				if (!g.activeInHierarchy) StopCoroutines(b, null);
			}
			foreach (Transform child in g.transform) Refresh(child.gameObject);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (!owner.gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { routine = routine, owner = owner, methodName = name };
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		static void Advance(Coroutine c)
		{
			bool more = false;
			try { more = c.routine.MoveNext(); } catch (Exception e) { Report(e, c.owner.GetType().Name + " coroutine"); }
			if (!more || c.stopped) { c.stopped = true; coroutines.Remove(c); return; }
			WaitForSeconds wait = c.routine.Current as WaitForSeconds;
			// Only WaitForSeconds is understood here: any other yielded value, including a nested
			// coroutine, resumes on the next frame, whereas Unity also waits on objects such as
			// WaitForFixedUpdate or another Coroutine.
			c.resumeTime = wait != null ? time + wait.seconds : 0;
			c.resumeFrame = frame + 1;
		}

		internal static void StopCoroutines(MonoBehaviour owner, string name)
		{
			foreach (Coroutine c in coroutines.Where(c => ReferenceEquals(c.owner, owner) && (name == null || c.methodName == name)).ToList()) {
				c.stopped = true;
				coroutines.Remove(c);
			}
		}

		internal static void DestroyLater(Object o) { if (!ReferenceEquals(o, null) && !toDestroy.Contains(o)) toDestroy.Add(o); }

		/// <summary>
		/// Sends OnDisable but never OnDestroy, which Unity sends to each destroyed behaviour that
		/// had awoken.
		/// </summary>
		static void DestroyNow(Object o)
		{
			if (o.IsDestroyed) return;
			var dying = o is GameObject ? Tree((GameObject)o).SelectMany(g => g.components).ToList() : new List<Component> { (Component)o };
			foreach (MonoBehaviour b in dying.OfType<MonoBehaviour>()) {
				if (b.enableCalled) { b.enableCalled = false; Call(b, "OnDisable"); }
				StopCoroutines(b, null);
			}
			if (o is GameObject) {
				var g = (GameObject)o;
				g.transform.SetParentLocal(null);
				foreach (GameObject d in Tree(g)) { d.destroyed = true; objects.Remove(d); }
			} else {
				((Component)o).gameObject.components.Remove((Component)o);
			}
			foreach (Component c in dying) c.destroyed = true;
			o.destroyed = true;
		}

		/// <summary>One frame of the player loop.</summary>
		public static void Step()
		{
			if (!Running) {
				Running = true;
				foreach (GameObject g in objects.Where(g => g.transform.parent == null).ToList()) Refresh(g);
			}
			deltaTime = FrameTime;
			foreach (MonoBehaviour b in Behaviours().Where(b => b.enableCalled && !b.started)) {
				b.started = true;
				Call(b, "Start");
			}
			float frameTime = time;
			while (fixedTime + FixedStep <= frameTime + 1e-5f) {
				fixedTime += FixedStep;
				time = fixedTime;
				deltaTime = FixedStep;
				foreach (MonoBehaviour b in Behaviours().Where(b => b.started && b.enableCalled)) Call(b, "FixedUpdate");
			}
			time = frameTime;
			deltaTime = FrameTime;
			Physics.SendTriggers();
			// No LateUpdate is sent in this stub; Unity calls it on enabled behaviours after all
			// Update calls.
			foreach (MonoBehaviour b in Behaviours()) if (b.started && b.enableCalled) Call(b, "Update");
			foreach (Coroutine c in coroutines.ToList()) {
				if (c.stopped || frame < c.resumeFrame || time < c.resumeTime - 1e-5f) continue;
				if (c.owner.IsDestroyed || !c.owner.gameObject.activeInHierarchy) StopCoroutines(c.owner, null);
				else Advance(c);
			}
			foreach (GameObject g in ActiveObjects())
				foreach (Animation a in g.components.OfType<Animation>()) a.Advance(deltaTime);
			GUI.BeginFrame();
			// OnGUI runs once per frame here, while Unity calls it once per GUI event, so at least
			// twice a frame.
			foreach (MonoBehaviour b in Behaviours()) if (b.started && b.enableCalled) { GUI.BeginCall(); Call(b, "OnGUI"); }
			foreach (Object o in toDestroy.ToList()) DestroyNow(o);
			toDestroy.Clear();
			pressed.Clear();
			foreach (string k in tapped) held.Remove(k);
			tapped.Clear();
			typed = "";
			click = null;
			frame++;
			time += FrameTime;
			unscaledTime = time;
		}

		/// <summary>Steps frames for the given simulated seconds.</summary>
		public static void Run(float seconds)
		{
			float end = time + seconds;
			while (time < end - 1e-5f && !QuitRequested) Step();
		}

		static string KeyName(string key) { return key.ToLowerInvariant(); }
		/// <summary>The key goes down this frame and up at its end.</summary>
		public static void Press(string key) { KeyDown(key); tapped.Add(KeyName(key)); }
		public static void KeyDown(string key) { if (held.Add(KeyName(key))) pressed.Add(KeyName(key)); }
		public static void KeyUp(string key) { held.Remove(KeyName(key)); }
		/// <summary>Characters for the focused text field in this frame's OnGUI.</summary>
		public static void Type(string text) { typed += text; }
		/// <summary>A mouse click at GUI coordinates (from the top left) in this frame's OnGUI.</summary>
		public static void Click(float x, float y) { click = new Vector2(x, y); }

		/// <summary>The application closes: OnApplicationQuit on every behaviour, PlayerPrefs written.</summary>
		public static void Quit()
		{
			foreach (MonoBehaviour b in Behaviours()) Call(b, "OnApplicationQuit");
			PlayerPrefs.Save();
			QuitRequested = true;
		}

		/// <summary>Removes every object and resets time and input, for a new scene.</summary>
		public static void Clear()
		{
			// Objects are dropped without OnDisable or OnDestroy, which Unity sends when a scene
			// unloads.
			foreach (GameObject g in objects.ToList()) { g.destroyed = true; foreach (Component c in g.components) c.destroyed = true; }
			objects.Clear();
			coroutines.Clear();
			toDestroy.Clear();
			held.Clear(); pressed.Clear(); tapped.Clear();
			typed = ""; click = null;
			time = fixedTime = unscaledTime = 0;
			frame = 0;
			Running = false;
			QuitRequested = false;
			ExceptionCount = 0;
			Logged.Clear();
			GUI.Reset();
			Physics.Reset();
		}
	}

	public static class Time
	{
		public static float time { get { return Engine.time; } }
		public static float deltaTime { get { return Engine.deltaTime; } }
		public static float unscaledTime { get { return Engine.unscaledTime; } }
	}

	public enum KeyCode { None = 0, Tab = 9, Return = 13, Escape = 27, Space = 32, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276 }

	public static class Input
	{
		static string Name(KeyCode k)
		{
			switch (k) {
				case KeyCode.UpArrow: return "up";
				case KeyCode.DownArrow: return "down";
				case KeyCode.RightArrow: return "right";
				case KeyCode.LeftArrow: return "left";
				case KeyCode.Alpha1: case KeyCode.Alpha2: case KeyCode.Alpha3: case KeyCode.Alpha4: return ((int)k - (int)KeyCode.Alpha1 + 1).ToString();
				default: return k.ToString().ToLowerInvariant();
			}
		}
		public static bool GetKey(string name) { return Engine.held.Contains(name); }
		public static bool GetKey(KeyCode key) { return GetKey(Name(key)); }
		public static bool GetKeyDown(string name) { return Engine.pressed.Contains(name); }
		public static bool GetKeyDown(KeyCode key) { return GetKeyDown(Name(key)); }
		// Raw axes from the arrow keys.
		public static float GetAxis(string axis)
		{
			// Values jump straight to -1, 0 or 1, from the arrow keys alone; Unity's GetAxis eases
			// toward them over time.
			if (axis == "Horizontal") return (GetKey("right") ? 1 : 0) - (GetKey("left") ? 1 : 0);
			if (axis == "Vertical") return (GetKey("up") ? 1 : 0) - (GetKey("down") ? 1 : 0);
			throw new ArgumentException("Input Axis " + axis + " is not setup.");
		}
	}

	public static class Application
	{
		/// <summary>
		/// Always false in this stub; Unity gives true when running inside the editor.
		/// </summary>
		public static bool isEditor { get { return false; } }
		/// <summary>The web player's data file name.</summary>
		public static string srcValue = "";
		/// <summary>
		/// Only sets the flag: no OnApplicationQuit is sent and PlayerPrefs is not saved, unlike
		/// Unity when a built player quits.
		/// </summary>
		public static void Quit() { Engine.QuitRequested = true; }
	}

	public static class Screen
	{
		/// <summary>
		/// Plain fields that SetResolution changes at once; in Unity these are read-only properties
		/// of the real screen, and a new resolution applies at the end of the frame.
		/// </summary>
		public static int width = 1024, height = 768;
		public static bool fullScreen;
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
	}

	public static class Cursor
	{
		public static bool visible = true;
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Print(message == null ? "Null" : message.ToString()); }
		public static void LogError(object message) { Engine.Print("Error: " + message); }
		// Nothing is drawn: there is no renderer.
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}

	public static class Gizmos
	{
		public static Color color;
		public static void DrawIcon(Vector3 center, string name) { }
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}

	// String values kept in one JSON file, read at first use and written on each change.
	public static class PlayerPrefs
	{
		/// <summary>
		/// Values live in a JSON file under the application data folder, unlike Unity, which uses a
		/// per-platform store such as the registry on Windows.
		/// </summary>
		static string file = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "unity-standin", "playerprefs.json");
		static Dictionary<string, string> values;

		public static string Path { get { return file; } set { file = value; values = null; } }
		static Dictionary<string, string> Values {
			get {
				if (values == null)
					values = File.Exists(file) ? System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
				return values;
			}
		}
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static string GetString(string key) { string v; return Values.TryGetValue(key, out v) ? v : ""; }
		/// <summary>
		/// Each change is written to disk at once; Unity keeps changes in memory until Save or
		/// quit.
		/// </summary>
		public static void SetString(string key, string value) { Values[key] = value; Save(); }
		public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
		public static void Save()
		{
			if (values == null) return;
			Directory.CreateDirectory(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(file)));
			File.WriteAllText(file, System.Text.Json.JsonSerializer.Serialize(values));
		}
	}

	public static class Resources
	{
		/// <summary>The Resources folder: by default the nearest one above the program or the working folder.</summary>
		public static string Folder = FindFolder(AppContext.BaseDirectory) ?? FindFolder(Directory.GetCurrentDirectory());

		static string FindFolder(string start)
		{
			for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
				if (Directory.Exists(System.IO.Path.Combine(d.FullName, "Resources"))) return System.IO.Path.Combine(d.FullName, "Resources");
			return null;
		}

		// A sprite named after the PNG file found in the folder; null where there is none.
		public static T Load<T>(string name) where T : Object
		{
			// Types other than Sprite give null here, and a found sprite holds only a 1×1 texture,
			// whereas Unity loads any asset type with its real content.
			if (typeof(T) != typeof(Sprite) || Folder == null || !File.Exists(System.IO.Path.Combine(Folder, name + ".png"))) return null;
			return (T)(Object)new Sprite { name = name, texture = new Texture2D(1, 1) { name = name } };
		}
	}
}
