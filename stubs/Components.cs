// Stand-in for the engine's components and assets. Rendering is not rebuilt: renderers, materials,
// lights, GUI texts and textures keep the values set on them. Audio plays for its clip's length,
// animation states move their time, particles live for their energy, meshes really combine.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponentAttribute : Attribute
	{
		/// <summary>
		/// The required type is dropped, so AddComponent adds nothing alongside the class, unlike
		/// the engine, which adds the required components with it.
		/// </summary>
		public RequireComponentAttribute(Type type) { }
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		readonly Color[] pixels;
		public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color[width * height]; }
		public void SetPixel(int x, int y, Color c) { pixels[y * width + x] = c; }
		Color Pixel(int x, int y) { return pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)]; }
		// Bilinear between the four nearest pixel centres, clamped at the edges.
		public Color GetPixelBilinear(float u, float v)
		{
			float x = u * width - 0.5f, y = v * height - 0.5f;
			int x0 = (int)Math.Floor(x), y0 = (int)Math.Floor(y);
			float fx = x - x0, fy = y - y0;
			return Color.Lerp(Color.Lerp(Pixel(x0, y0), Pixel(x0 + 1, y0), fx), Color.Lerp(Pixel(x0, y0 + 1), Pixel(x0 + 1, y0 + 1), fx), fy);
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture;
	}

	public class Font : Object { }

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		public Vector2 mainTextureOffset;
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public void SetColor(string name, Color c) { colors[name] = c; }
		public void SetTexture(string name, Texture t) { textures[name] = t; }
		public Texture GetTexture(string name) { Texture t; return textures.TryGetValue(name, out t) ? t : null; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material own;
		public Material material { get { return own ?? (own = new Material { name = name }); } set { own = value; } }
	}

	public class MeshRenderer : Renderer { }

	public class LineRenderer : Renderer
	{
		public readonly List<Vector3> positions = new List<Vector3>();
		public void SetPosition(int index, Vector3 position)
		{
			while (positions.Count <= index) positions.Add(Vector3.zero);
			positions[index] = position;
		}
	}

	public class Light : Behaviour
	{
		public Color color = Color.white;
	}

	public class Camera : Behaviour
	{
		// The enabled camera tagged "MainCamera".
		public static Camera main {
			get { return FindObjectsOfType(typeof(Camera)).Cast<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera"); }
		}
	}

	public class GUIText : Behaviour
	{
		public string text = "";
		public Font font;
		public Material material;
		public Vector2 pixelOffset;
		public Color color = Color.white;
	}

	public class GUITexture : Behaviour
	{
		public Texture texture;
		public Rect pixelInset;
	}

	public class ParticleEmitter : Component
	{
		/// <summary>
		/// Only a death time per particle is kept: position, velocity, size and colour are ignored,
		/// whereas the engine's emitter makes a particle from them.
		/// </summary>
		readonly List<float> deaths = new List<float>();
		// Each particle lives for its energy in seconds.
		public void Emit(Vector3 pos, Vector3 velocity, float size, float energy, Color color) { deaths.Add(Time.time + energy); }
		public int particleCount { get { deaths.RemoveAll(d => d <= Time.time); return deaths.Count; } }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		// Appends every instance's vertices, carried through its matrix.
		public void CombineMeshes(CombineInstance[] combine)
		{
			// Only vertices are combined, replacing the mesh's own; the engine's CombineMeshes
			// also merges triangles, normals and the other channels.
			vertices = combine.Where(c => c.mesh != null).SelectMany(c => c.mesh.vertices.Select(v => c.transform.MultiplyPoint3x4(v))).ToArray();
		}
	}

	public struct CombineInstance
	{
		public Mesh mesh;
		public Matrix4x4 transform;
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		/// <summary>
		/// mesh hands back the shared mesh itself, unlike the engine, which gives the filter its
		/// own copy on first read.
		/// </summary>
		public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
	}

	public class AudioClip : Object
	{
		public readonly float length;
		public AudioClip(string name, float length) { this.name = name; this.length = length; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		bool playing;
		float startTime;
		public bool isPlaying { get { return playing && clip != null && Time.time < startTime + clip.length; } }
		public void Play() { playing = clip != null; startTime = Time.time; }
		public void Stop() { playing = false; }
	}

	public class AnimationClip : Object
	{
		public float length;
	}

	public class AnimationState
	{
		public float time, speed = 1;
		internal AnimationClip clip;
		internal bool playing;
	}

	public class Animation : Behaviour
	{
		public AnimationClip clip;
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		public void AddClip(AnimationClip clip, string name)
		{
			states[name] = new AnimationState { clip = clip };
			if (this.clip == null) this.clip = clip;
		}
		public AnimationState this[string name] { get { return states[name]; } }
		public bool isPlaying { get { return states.Values.Any(s => s.playing); } }
		public bool Play(string name) { states[name].playing = true; return true; }
		// Stopping also rewinds, as in the engine.
		public void Stop() { foreach (AnimationState s in states.Values) { s.playing = false; s.time = 0; } }
		public void Rewind(string name) { states[name].time = 0; }

		// A playing state moves by deltaTime x speed and stops at either end of its clip.
		internal void Advance(float dt)
		{
			foreach (AnimationState s in states.Values.Where(s => s.playing)) {
				s.time += dt * s.speed;
				if (s.speed >= 0 && s.time >= s.clip.length) { s.time = s.clip.length; s.playing = false; }
				else if (s.speed < 0 && s.time <= 0) { s.time = 0; s.playing = false; }
			}
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		// The world-space box around the transformed corners.
		internal void Bounds(out Vector3 min, out Vector3 max)
		{
			Matrix4x4 m = transform.localToWorldMatrix;
			min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
			max = -min;
			for (int i = 0; i < 8; i++) {
				Vector3 c = m.MultiplyPoint3x4(center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1)));
				min = new Vector3(Math.Min(min.x, c.x), Math.Min(min.y, c.y), Math.Min(min.z, c.z));
				max = new Vector3(Math.Max(max.x, c.x), Math.Max(max.y, c.y), Math.Max(max.z, c.z));
			}
		}
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider.transform; } }
	}

	public static class Physics
	{
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		internal static void Reset() { touching.Clear(); }

		static List<BoxCollider> Colliders()
		{
			return Engine.ActiveObjects().SelectMany(g => g.components.OfType<BoxCollider>()).Where(c => c.enabled).ToList();
		}

		// The nearest box on a layer in the mask that the ray meets within maxDistance.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask)
		{
			hit = new RaycastHit { distance = float.MaxValue };
			Vector3 dir = direction.normalized;
			foreach (BoxCollider box in Colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0)) {
				Vector3 o = box.transform.InverseTransformPoint(origin);
				Vector3 d = box.transform.InverseTransformPoint(origin + dir) - o;
				Vector3 lo = box.center - box.size * 0.5f, hi = box.center + box.size * 0.5f;
				// near starts at 0, so a ray that starts inside a box hits it at distance 0, while
				// the engine does not report colliders that contain the ray's origin.
				float near = 0, far = maxDistance;
				float[] oo = { o.x, o.y, o.z }, dd = { d.x, d.y, d.z }, ll = { lo.x, lo.y, lo.z }, hh = { hi.x, hi.y, hi.z };
				for (int a = 0; a < 3 && near <= far; a++) {
					if (Math.Abs(dd[a]) < 1e-8f) { if (oo[a] < ll[a] || oo[a] > hh[a]) near = far + 1; continue; }
					float t1 = (ll[a] - oo[a]) / dd[a], t2 = (hh[a] - oo[a]) / dd[a];
					near = Math.Max(near, Math.Min(t1, t2));
					far = Math.Min(far, Math.Max(t1, t2));
				}
				if (near <= far && near < hit.distance) hit = new RaycastHit { point = origin + dir * near, distance = near, collider = box };
			}
			return hit.collider != null;
		}

		// OnTriggerEnter on both sides on the frame that a trigger starts to overlap another collider.
		internal static void SendTriggers()
		{
			List<BoxCollider> all = Colliders();
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++) {
					BoxCollider a = all[i], b = all[j];
					// Any pair with a trigger counts, without a Rigidbody, and only OnTriggerEnter
					// is sent; the engine needs a Rigidbody on one side and also sends
					// OnTriggerStay and OnTriggerExit.
					if (!(a.isTrigger || b.isTrigger) || a.gameObject == b.gameObject) continue;
					Vector3 amin, amax, bmin, bmax;
					a.Bounds(out amin, out amax);
					b.Bounds(out bmin, out bmax);
					if (amin.x > bmax.x || bmin.x > amax.x || amin.y > bmax.y || bmin.y > amax.y || amin.z > bmax.z || bmin.z > amax.z) continue;
					now.Add((a, b));
					if (touching.Contains((a, b))) continue;
					foreach (MonoBehaviour m in a.gameObject.components.OfType<MonoBehaviour>().ToList()) Engine.Call(m, "OnTriggerEnter", b);
					foreach (MonoBehaviour m in b.gameObject.components.OfType<MonoBehaviour>().ToList()) Engine.Call(m, "OnTriggerEnter", a);
				}
			touching = now;
		}
	}
}
