// Stand-in for the Unity engine's player loop. A host calls Engine.Tick() once a frame with a fixed
// step: scene loads, Start, physics, Update, coroutines, LateUpdate, then end-of-frame destroys.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>Seconds of game time in one frame before time scale.</summary>
		public static float step = 1f / 60f;
		internal static List<GameObject> scene = new List<GameObject>();
		internal static List<Object> destroyQueue = new List<Object>();
		internal static List<Component> awakeQueue;
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		/// <summary>Runs Awake on every component of the object and its children that is active and not yet awake.</summary>
		internal static void Awaken(GameObject go)
		{
			foreach (var c in go.GetComponentsInChildren<Component>()) Awaken(c);
		}

		internal static void Awaken(Component c)
		{
			if (c.awoken || c.destroyed || !c.gameObject.activeInHierarchy) return;
			if (awakeQueue != null) { if (!awakeQueue.Contains(c)) awakeQueue.Add(c); return; }
			c.awoken = true;
			Call(c, "Awake");
		}

		/// <summary>Calls a method by name, private ones included, with no argument or one. False when there is none.</summary>
		internal static bool Call(object target, string name, object arg = null)
		{
			var key = (target.GetType(), name);
			if (!methods.TryGetValue(key, out MethodInfo m))
			{
				for (Type t = target.GetType(); t != null && m == null; t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethod);
				methods[key] = m;
			}
			if (m == null) return false;
			object result;
			try { result = m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg }); }
			catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
			if (result is System.Collections.IEnumerator routine && name == "Start") ((MonoBehaviour)target).StartCoroutine(routine);
			return true;
		}

		internal static void Resume(MonoBehaviour owner, Coroutine c)
		{
			if (!c.routine.MoveNext()) { owner.coroutines.Remove(c); return; }
			c.wait = c.routine.Current is WaitForSeconds w ? w.seconds : 0f;
		}

		internal static IEnumerable<T> Live<T>() where T : Component
		{
			return scene.ToArray().SelectMany(root => root.GetComponentsInChildren<T>()).ToArray();
		}

		static bool Runs(Behaviour b) { return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy; }

		/// <summary>One frame of the player loop.</summary>
		public static void Tick()
		{
			Time.frameCount++;
			Time.deltaTime = step * Time.timeScale;
			Time.unscaledDeltaTime = step;
			Time.time += Time.deltaTime;
			SceneManagement.SceneManager.LoadPending();
			foreach (var b in Live<MonoBehaviour>())
				if (Runs(b) && b.awoken && !b.started) { b.started = true; Call(b, "Start"); }
			foreach (var body in Live<Rigidbody>()) if (!body.destroyed) body.Step(Time.deltaTime);
			foreach (var b in Live<MonoBehaviour>()) if (Runs(b) && b.started) Call(b, "Update");
			foreach (var b in Live<MonoBehaviour>())
				foreach (var c in b.coroutines.ToArray())
				{
					if (c.frame == Time.frameCount || !b.coroutines.Contains(c) || b.destroyed || !b.gameObject.activeInHierarchy) continue;
					c.wait -= Time.deltaTime;
					if (c.wait <= 0f) Resume(b, c);
				}
			foreach (var b in Live<MonoBehaviour>()) if (Runs(b) && b.started) Call(b, "LateUpdate");
			EndOfFrame();
			Input.EndFrame();
		}

		/// <summary>Runs as many frames as that many seconds take at the fixed step, at least one.</summary>
		public static void Run(float seconds)
		{
			int frames = Math.Max(1, (int)Math.Ceiling(seconds / step - 0.001f));
			for (int i = 0; i < frames; i++) Tick();
		}

		static void EndOfFrame()
		{
			var queue = destroyQueue.ToArray();
			destroyQueue.Clear();
			foreach (var o in queue) Object.DestroyImmediate(o);
		}

		/// <summary>Destroys every object, kept and asset ones too, and sets time, input and registries back.</summary>
		public static void Reset()
		{
			foreach (var go in scene.ToArray()) go.DestroyNow();
			Resources.Clear();
			SceneManagement.SceneManager.Clear();
			destroyQueue.Clear();
			Time.timeScale = 1f;
			Time.time = 0f;
			Input.EndFrame();
			AudioListener.volume = 1f;
		}
	}
}
