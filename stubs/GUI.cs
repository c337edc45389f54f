// Stand-in for the engine's immediate-mode GUI: text fields that take typed characters when
// focused (a click in the rect or FocusControl), named controls, and a record of what OnGUI drew
// in the frame, for the example's screen print.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ScaleMode { StretchToFill = 0, ScaleAndCrop = 1, ScaleToFit = 2 }

	public class GUIStyle { }

	public class GUISkin : Object
	{
		public GUIStyle textField = new GUIStyle();
	}

	public static class GUI
	{
		public class Drawing
		{
			public string what;
			public Rect rect;
			public Texture texture;
			public string text;
			public float angle;
			public Vector2 pivot;
			public override string ToString()
			{
				string s = what + " " + (texture != null ? texture.name + " " : "") + (text != null ? "\"" + text + "\" " : "") + rect;
				return angle != 0 ? s + string.Format(System.Globalization.CultureInfo.InvariantCulture, " rotated {0:0.0} about {1}", angle, pivot) : s;
			}
		}

		/// <summary>What OnGUI drew in the last frame.</summary>
		public static readonly List<Drawing> Drawn = new List<Drawing>();
		static string focused, nextName;
		static int controlIndex;
		static float angle;
		static Vector2 pivot;

		internal static void Reset() { Drawn.Clear(); focused = nextName = null; }
		internal static void BeginFrame() { Drawn.Clear(); controlIndex = 0; }
		internal static void BeginCall() { angle = 0; nextName = null; }
		internal static void RotateAroundPivot(float degrees, Vector2 around) { angle += degrees; pivot = around; }

		public static void SetNextControlName(string name) { nextName = name; }
		public static string GetNameOfFocusedControl() { return focused != null && !focused.StartsWith("#") ? focused : ""; }
		public static void FocusControl(string name) { focused = name; }

		public static string TextField(Rect position, string text, int maxLength) { return Field(position, text, maxLength); }
		/// <summary>
		/// The style is ignored.
		/// </summary>
		public static string TextField(Rect position, string text, GUIStyle style) { return Field(position, text, -1); }

		static string Field(Rect position, string text, int maxLength)
		{
			string id = nextName ?? "#" + controlIndex;
			controlIndex++;
			nextName = null;
			if (Engine.click.HasValue && position.Contains(Engine.click.Value)) focused = id;
			if (focused == id && Engine.typed.Length > 0) {
				text = (text ?? "") + Engine.typed;
				Engine.typed = "";
				if (maxLength >= 0 && text.Length > maxLength) text = text.Substring(0, maxLength);
			}
			Drawn.Add(new Drawing { what = "TextField", rect = position, text = text });
			return text;
		}

		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect)
		{
			// Nothing is drawn: the call is only recorded with the current rotation, and scale
			// mode, alpha blending and aspect are ignored.
			Drawn.Add(new Drawing { what = "DrawTexture", rect = position, texture = image, angle = angle, pivot = pivot });
		}
	}

	public static class GUIUtility
	{
		public static void RotateAroundPivot(float angle, Vector2 pivotPoint) { GUI.RotateAroundPivot(angle, pivotPoint); }
	}
}
