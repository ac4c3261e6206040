// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour,
// MonoBehaviour and Transform. Plain C#; the player loop that drives them is in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal bool destroyed;
		[NonSerialized] string objectName = "";

		public virtual string name { get { return objectName; } set { objectName = value; } }

		/// <summary>A destroyed object compares equal to null, as in the engine.</summary>
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed;
			bool bNull = (object)b == null || b.destroyed;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
		public override int GetHashCode() { return base.GetHashCode(); }
		/// <summary>
		/// ToString gives just the name here; Unity adds the type in parentheses after it.
		/// </summary>
		public override string ToString() { return name; }

		/// <summary>Removed at the end of the frame.</summary>
		public static void Destroy(Object obj) { if (obj != null) Engine.destroyQueue.Add(obj); }

		public static void DestroyImmediate(Object obj)
		{
			// Asset objects are destroyed here with no check, whereas Unity refuses to destroy an
			// asset unless a second argument allows it.
			if (obj is GameObject go) go.DestroyNow();
			else if (obj is Component c && c != null) c.gameObject.RemoveComponent(c);
			else if (obj != null) obj.destroyed = true;
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target is Component c ? c.gameObject : target as GameObject;
			if (go != null) go.transform.root.gameObject.keep = true;
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original, null); }
		public static Object Instantiate(Object original) { return Instantiate(original, null); }

		/// <summary>
		/// Copies the object, its children and their components. Serialized fields are copied, and
		/// references into the copied hierarchy point at the copies. The copy's name ends in "(Clone)".
		/// </summary>
		public static Object Instantiate(Object original, Transform parent)
		{
			GameObject source = original is Component oc ? oc.gameObject : (GameObject)original;
			var map = new Dictionary<Object, Object>();
			GameObject copy = CloneHierarchy(source, map);
			foreach (var pair in map)
				if (pair.Key is Component from && !(from is Transform))
					CopyFields(from, pair.Value, map);
			copy.name = source.name + "(Clone)";
			Engine.scene.Add(copy);
			copy.transform.SetParent(parent, false);
			Engine.Awaken(copy);
			return original is Component ? map[original] : copy;
		}

		static GameObject CloneHierarchy(GameObject source, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(source.name, false);
			copy.layer = source.layer;
			copy.SetActiveSilently(source.activeSelf);
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			foreach (var c in source.components)
				if (!(c is Transform))
					map[c] = copy.Attach((Component)Activator.CreateInstance(c.GetType(), true), false);
			foreach (var child in source.transform.children)
			{
				var childCopy = CloneHierarchy(child.gameObject, map);
				childCopy.transform.parentTransform = copy.transform;
				copy.transform.children.Add(childCopy.transform);
			}
			return copy;
		}

		/// <summary>The fields the engine serializes; every field of a stand-in's own types.</summary>
		static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					bool stubField = f.DeclaringType.Assembly == typeof(Object).Assembly;
					if (f.IsNotSerialized || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					if (stubField || f.IsPublic || f.IsDefined(typeof(SerializeField))) yield return f;
				}
		}

		internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			foreach (var f in SerializedFields(from.GetType()))
				if (CopyValue(f.GetValue(from), map, out object copied)) f.SetValue(to, copied);
		}

		/// <summary>
		/// As the engine deserializes a new script: empty strings, lists and arrays, and serializable
		/// classes made, where a field holds null.
		/// </summary>
		internal static void FillSerialized(object target, int depth = 0)
		{
			if (depth > 3 || target.GetType().Assembly == typeof(Object).Assembly) return;
			foreach (var f in SerializedFields(target.GetType()))
			{
				Type t = f.FieldType;
				if (f.GetValue(target) != null || typeof(Object).IsAssignableFrom(t) || t.IsValueType) continue;
				object value = null;
				// Only serializable classes in the global namespace are created here; Unity also
				// fills serializable classes declared inside a namespace.
				if (t == typeof(string)) value = "";
				else if (t.IsArray) value = Array.CreateInstance(t.GetElementType(), 0);
				else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) value = Activator.CreateInstance(t);
				else if (t.IsSerializable && !t.IsAbstract && t.Namespace == null) { value = Activator.CreateInstance(t, true); FillSerialized(value, depth + 1); }
				if (value != null) f.SetValue(target, value);
			}
		}

		static bool CopyValue(object value, Dictionary<Object, Object> map, out object copied)
		{
			copied = value;
			if (value == null || value is string) return true;
			if (value is Object o) { if (map.TryGetValue(o, out Object mapped)) copied = mapped; return true; }
			Type t = value.GetType();
			if (t.IsValueType) return true;
			if (value is Array array)
			{
				var list = Array.CreateInstance(t.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) { CopyValue(array.GetValue(i), map, out object e); list.SetValue(e, i); }
				copied = list;
				return true;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(t);
				foreach (var item in (IList)value) { CopyValue(item, map, out object e); list.Add(e); }
				copied = list;
				return true;
			}
			if (!t.IsSerializable || t.Namespace != null && t.Namespace.StartsWith("System")) return false;
			copied = Activator.CreateInstance(t, true);
			CopyFields(value, copied, map);
			return true;
		}
	}

	public sealed class GameObject : Object
	{
		[NonSerialized] internal List<Component> components = new List<Component>();
		[NonSerialized] internal bool keep, asset;
		[NonSerialized] bool active = true;
		readonly Transform ownTransform;
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }

		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			ownTransform = (Transform)Attach(new Transform(), false);
			if (inScene) Engine.scene.Add(this);
		}

		public Transform transform { get { return ownTransform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy
		{
			get
			{
				if (destroyed || !active || asset) return false;
				if (ownTransform.parent == null) return Engine.scene.Contains(this);
				return ownTransform.parent.gameObject.activeInHierarchy;
			}
		}

		internal void SetActiveSilently(bool value) { active = value; }

		/// <summary>An object that goes inactive stops its coroutines and disables its behaviours.</summary>
		public void SetActive(bool value)
		{
			if (value == active) return;
			bool was = activeInHierarchy;
			if (!value && was)
				foreach (var b in GetComponentsInChildren<Behaviour>())
					b.OnDeactivate();
			active = value;
			// Reactivation only runs Awake on components not yet awake. OnEnable is never called
			// in this stub, while Unity calls it after Awake and each time an enabled script
			// becomes active again.
			if (value && activeInHierarchy) Engine.Awaken(this);
		}

		internal Component Attach(Component c, bool awake)
		{
			c.owner = this;
			components.Add(c);
			if (awake && activeInHierarchy) Engine.Awaken(c);
			return c;
		}

		/// <summary>Adds the components named by RequireComponent first; Awake runs at once on an active object.</summary>
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
			var component = (Component)Activator.CreateInstance(type, true);
			FillSerialized(component);
			return Attach(component, true);
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		internal void RemoveComponent(Component c)
		{
			if (c is Behaviour b && activeInHierarchy) b.OnDeactivate();
			if (c.awoken) Engine.Call(c, "OnDestroy");
			c.destroyed = true;
			components.Remove(c);
		}

		internal void DestroyNow()
		{
			if (destroyed) return;
			if (activeInHierarchy)
				foreach (var b in GetComponentsInChildren<Behaviour>()) b.OnDeactivate();
			foreach (var child in ownTransform.children.ToArray()) child.gameObject.DestroyNow();
			foreach (var c in components.ToArray()) if (c.awoken) Engine.Call(c, "OnDestroy");
			foreach (var c in components) c.destroyed = true;
			destroyed = true;
			if (ownTransform.parent != null) ownTransform.parent.children.Remove(ownTransform);
			Engine.scene.Remove(this);
		}

		public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed); }
		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(c => !((Component)(object)c).destroyed); }
		public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var found = new List<T>();
			Collect(this, includeInactive, found);
			return found.ToArray();
		}
		static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
		{
			if (!includeInactive && !go.active) return;
			found.AddRange(go.components.OfType<T>());
			foreach (var child in go.transform.children) Collect(child.gameObject, includeInactive, found);
		}
		public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }

		public T[] GetComponentsInParent<T>()
		{
			var found = new List<T>();
			// Every parent is searched here whether active or not, whereas Unity's default skips
			// components on inactive objects.
			for (Transform t = ownTransform; t != null; t = t.parent) found.AddRange(t.gameObject.components.OfType<T>());
			return found.ToArray();
		}

		/// <summary>Finds an active object by name.</summary>
		public static GameObject Find(string name)
		{
			// The argument is matched only as a whole name here; Unity treats slashes as a path
			// through the hierarchy.
			return Engine.scene.SelectMany(root => root.GetComponentsInChildren<Transform>())
				.Select(t => t.gameObject).FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}

		/// <summary>Calls the named method, private ones included, on every script of this object.</summary>
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			foreach (var c in components.ToArray())
				if (c is MonoBehaviour mb && !c.destroyed) received |= Engine.Call(mb, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
		}
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		public void SendMessageUpwards(string methodName, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			// The options argument is ignored and a missing receiver never logs an error here,
			// unlike Unity with RequireReceiver.
			for (Transform t = ownTransform; t != null; t = t.parent) t.gameObject.SendMessage(methodName, null, SendMessageOptions.DontRequireReceiver);
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Component : Object
	{
		[NonSerialized] internal GameObject owner;
		[NonSerialized] internal bool awoken, started;

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public override string name { get { return owner.name; } set { owner.name = value; } }
		public T GetComponent<T>() { return owner.GetComponent<T>(); }
		public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return owner.GetComponentsInChildren<T>(includeInactive); }
		public T[] GetComponentsInParent<T>() { return owner.GetComponentsInParent<T>(); }
		public void SendMessage(string methodName, object value = null) { owner.SendMessage(methodName, value); }
		public void SendMessageUpwards(string methodName, SendMessageOptions options = SendMessageOptions.RequireReceiver) { owner.SendMessageUpwards(methodName, options); }
	}

	public class Behaviour : Component
	{
		[NonSerialized] bool isEnabled = true;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				// Setting enabled back to true calls no OnEnable here, unlike Unity.
				if (isEnabled && !value && owner != null && owner.activeInHierarchy && awoken) Engine.Call(this, "OnDisable");
				isEnabled = value;
			}
		}

		internal virtual void OnDeactivate() { if (isEnabled && awoken) Engine.Call(this, "OnDisable"); }
	}

	public sealed class Coroutine
	{
		internal IEnumerator routine;
		internal float wait;
		internal int frame;
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal List<Coroutine> coroutines = new List<Coroutine>();

		/// <summary>Runs the routine up to its first yield at once, as the engine does.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because " + name + " is inactive");
				return null;
			}
			var c = new Coroutine { routine = routine, frame = Time.frameCount };
			coroutines.Add(c);
			Engine.Resume(this, c);
			return c;
		}
		public void StopCoroutine(IEnumerator routine) { coroutines.RemoveAll(c => c.routine == routine); }
		public void StopCoroutine(Coroutine routine) { coroutines.Remove(routine); }

		internal override void OnDeactivate() { coroutines.Clear(); base.OnDeactivate(); }
	}

	public sealed class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class Transform : Component, IEnumerable
	{
		[NonSerialized] internal Transform parentTransform;
		[NonSerialized] internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get { return parentTransform; } set { SetParent(value); } }
		public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public Transform FindChild(string name) { return children.FirstOrDefault(c => c.name == name); }
		/// <summary>
		/// A root object has no parent list, so this throws here, while Unity reorders it among the
		/// scene's root objects.
		/// </summary>
		public void SetSiblingIndex(int index) { parentTransform.children.Remove(this); parentTransform.children.Insert(index, this); }
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

		public Vector3 position
		{
			// Parent scale is ignored in both directions here; Unity's world position includes the
			// parents' scale.
			get { return parentTransform == null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition; }
			set { localPosition = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position); }
		}
		public Quaternion rotation
		{
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public void SetParent(Transform newParent) { SetParent(newParent, true); }

		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			Vector3 pos = position;
			Quaternion rot = rotation;
			bool wasActive = gameObject.activeInHierarchy;
			if (parentTransform != null) parentTransform.children.Remove(this);
			else Engine.scene.Remove(gameObject);
			parentTransform = newParent;
			if (newParent != null) newParent.children.Add(this);
			else if (!gameObject.destroyed) Engine.scene.Add(gameObject);
			// Only world position and rotation are kept here; Unity also adjusts localScale so the
			// world scale stays the same.
			if (worldPositionStays) { position = pos; rotation = rot; }
			if (!wasActive && gameObject.activeInHierarchy) Engine.Awaken(gameObject);
		}
	}
}
