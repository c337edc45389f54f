// Stand-in for the engine's object model (Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform): hierarchy, tags, lookups, Instantiate and Destroy, as the scripts call them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string objectName;
		internal bool destroyed;
		public virtual string name { get { return objectName; } set { objectName = value; } }
		internal virtual bool IsDestroyed { get { return destroyed; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.IsDestroyed; }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public static bool operator ==(Object a, Object b) { return IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		/// <summary>
		/// Gives only the name, unlike Unity, whose Object.ToString adds the type in parentheses.
		/// </summary>
		public override string ToString() { return name; }

		// Removed at the end of the frame.
		public static void Destroy(Object obj) { Engine.DestroyLater(obj); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject source = original is Component ? ((Component)original).gameObject : (GameObject)original;
			var map = new Dictionary<Object, Object>();
			GameObject clone = CloneTree(source, map);
			clone.name = source.name + "(Clone)";
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			foreach (var pair in map)
				if (pair.Key is Component) CopyFields((Component)pair.Key, (Component)pair.Value, map);
			Engine.Refresh(clone);
			return map[original];
		}

		static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
		{
			var go = new GameObject(source.name) { tag = source.tag, layer = source.layer, activeSelf = source.activeSelf };
			map[source] = go;
			map[source.transform] = go.transform;
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components)
				if (!(c is Transform)) map[c] = go.Attach((Component)Activator.CreateInstance(c.GetType()));
			foreach (Transform child in source.transform) {
				GameObject childClone = CloneTree(child.gameObject, map);
				childClone.transform.SetParentLocal(go.transform);
			}
			return go;
		}

		// The engine copies a behaviour's serialized fields (public, not [NonSerialized]) and its own
		// components' state, but not a behaviour's life-cycle flags; references into the cloned tree
		// point at the clones.
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			if (from is Transform) return;
			for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType) {
				if (t == typeof(MonoBehaviour)) continue;
				bool engineType = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					// This stub skips private fields marked SerializeField, which Unity copies. A
					// list or array field is copied as the same reference, so clone and original
					// share it, where Unity gives the clone its own copy.
					if (!engineType && (!f.IsPublic || (f.Attributes & FieldAttributes.NotSerialized) != 0)) continue;
					object v = f.GetValue(from);
					Object o = v as Object;
					if (!ReferenceEquals(o, null) && map.ContainsKey(o)) v = map[o];
					f.SetValue(to, v);
				}
			}
		}

		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }

		// Components on active scene objects, as an array of the asked element type.
		public static Object[] FindObjectsOfType(Type type)
		{
			// Only components are searched, so asking for GameObject gives an empty array here,
			// unlike Unity, which returns the active game objects.
			return (Object[])TypedArray(type, Engine.ActiveObjects().SelectMany(g => g.components).Where(type.IsInstanceOfType));
		}

		// An array whose element type is the asked one, so that callers may cast it (as Citizen[]).
		internal static System.Array TypedArray(Type type, IEnumerable<Component> items)
		{
			var found = items.ToList();
			var array = System.Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) array.SetValue(found[i], i);
			return array;
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelf = true;
		internal bool inScene = true;
		/// <summary>
		/// This stub accepts any string as a tag, unlike Unity, which throws for a tag not defined
		/// in its tag list.
		/// </summary>
		public string tag = "Untagged";
		public int layer;
		public Transform transform { get; private set; }

		public GameObject(string name)
		{
			this.name = name;
			transform = (Transform)Attach(new Transform());
			Engine.Register(this);
		}

		internal bool activeInHierarchy {
			get { return activeSelf && inScene && !IsDestroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public bool active {
			get { return activeSelf; }
			set { activeSelf = value; Engine.Refresh(this); }
		}

		public void SetActiveRecursively(bool state)
		{
			activeSelf = state;
			foreach (Transform child in transform) child.gameObject.SetActiveRecursively(state);
			Engine.Refresh(this);
		}

		internal Component Attach(Component c)
		{
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public Component AddComponent(Type type)
		{
			Component c = Attach((Component)Activator.CreateInstance(type));
			Engine.Refresh(this);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public T GetComponent<T>() where T : class { return components.OfType<T>().FirstOrDefault(); }
		public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }

		// Calls the method on every component that has it, as the player loop calls a message.
		public void SendMessage(string methodName)
		{
			var receivers = components.Where(c => Engine.FindMethod(c.GetType(), methodName) != null).ToList();
			foreach (Component c in receivers) Engine.Call(c, methodName);
			if (receivers.Count == 0) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		// A name with '/' is a path from a root object; a plain name matches any active object.
		public static GameObject Find(string path)
		{
			string[] parts = path.Split('/');
			if (parts.Length == 1) return Engine.ActiveObjects().FirstOrDefault(g => g.name == path);
			foreach (GameObject root in Engine.ActiveObjects().Where(g => g.transform.parent == null && g.name == parts[0])) {
				Transform t = root.transform;
				for (int i = 1; i < parts.Length && t != null; i++)
					t = t.Cast<Transform>().FirstOrDefault(c => c.gameObject.activeInHierarchy && c.name == parts[i]);
				if (t != null) return t.gameObject;
			}
			return null;
		}

		/// <summary>
		/// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) { return Engine.ActiveObjects().Where(g => g.tag == tag).ToArray(); }
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		internal override bool IsDestroyed { get { return destroyed || gameObject == null || gameObject.IsDestroyed; } }

		public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public Component GetComponent(string type) { return gameObject.components.FirstOrDefault(c => Engine.IsNamed(c.GetType(), type)); }

		public T GetComponentInChildren<T>() where T : class { return InChildren(typeof(T)).OfType<T>().FirstOrDefault(); }
		public Component[] GetComponentsInChildren(Type type) { return (Component[])TypedArray(type, InChildren(type)); }

		// This object and its active descendants, depth first.
		IEnumerable<Component> InChildren(Type type)
		{
			var stack = new Stack<Transform>();
			stack.Push(transform);
			while (stack.Count > 0) {
				Transform t = stack.Pop();
				if (!t.gameObject.activeInHierarchy) continue;
				foreach (Component c in t.gameObject.components.Where(type.IsInstanceOfType)) yield return c;
				foreach (Transform child in t.Cast<Transform>().Reverse()) stack.Push(child);
			}
		}
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		public bool enabled { get { return isEnabled; } set { isEnabled = value; Engine.Refresh(gameObject); } }
	}

	public class Coroutine
	{
		internal IEnumerator routine;
		internal MonoBehaviour owner;
		internal string methodName;
		internal float resumeTime;
		internal int resumeFrame;
		internal bool stopped;
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, enableCalled;

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Engine.FindMethod(GetType(), methodName);
			var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
			return Engine.StartCoroutine(this, routine, methodName);
		}
		public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, methodName); }

		public static void print(object message) { Debug.Log(message); }
	}

	public class Transform : Component, IEnumerable
	{
		Transform parentTransform;
		readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		// Setting a parent keeps the world position and rotation, as the engine does.
		public Transform parent {
			get { return parentTransform; }
			set {
				Vector3 p = position;
				Quaternion r = rotation;
				// Only world position and rotation are restored; localScale is left as it was,
				// unlike Unity, which also changes localScale to keep the world scale under the
				// new parent.
				SetParentLocal(value);
				position = p;
				rotation = r;
				Engine.Refresh(gameObject);
			}
		}

		internal void SetParentLocal(Transform value)
		{
			if (parentTransform != null) parentTransform.children.Remove(this);
			parentTransform = value;
			if (value != null) value.children.Add(this);
		}

		public int childCount { get { return children.Count; } }
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

		public Vector3 position {
			get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
			set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}
		public Quaternion rotation {
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

		public Matrix4x4 localToWorldMatrix {
			get {
				Matrix4x4 local = Matrix4x4.TRS(localPosition, localRotation, localScale);
				return parentTransform == null ? local : parentTransform.localToWorldMatrix * local;
			}
		}

		public Vector3 TransformPoint(Vector3 p) { return localToWorldMatrix.MultiplyPoint3x4(p); }
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (parentTransform != null) p = parentTransform.InverseTransformPoint(p);
			Vector3 v = Quaternion.Inverse(localRotation) * (p - localPosition);
			return new Vector3(v.x / localScale.x, v.y / localScale.y, v.z / localScale.z);
		}
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

		public void Translate(Vector3 translation) { position = position + TransformDirection(translation); }
		public void Rotate(Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers); }
	}
}
