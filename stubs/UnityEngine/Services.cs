// Stand-in for the Unity engine's services: Time, Input, Debug, PlayerPrefs (kept in a file),
// Resources (TextAssets from the Resources folder beside the program, prefabs a host registers),
// Application, SceneManager (builders a host registers), and the attributes the scripts carry.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		public static float timeScale = 1f;
		public static float deltaTime;
		public static float unscaledDeltaTime;
		public static float time;
		public static int frameCount;
	}

	public enum KeyCode { C, LeftAlt }

	public struct Touch
	{
		public Vector2 deltaPosition;
	}

	/// <summary>Holds what the host set for the current frame; cleared after it.</summary>
	public static class Input
	{
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		static readonly List<Touch> touches = new List<Touch>();
		public static Vector3 mousePosition;

		public static void Press(KeyCode key) { keys.Add(key); }
		public static void AddTouch(Touch touch) { touches.Add(touch); }
		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
		public static int touchCount { get { return touches.Count; } }
		public static Touch GetTouch(int index) { return touches[index]; }
		internal static void EndFrame() { keys.Clear(); touches.Clear(); }
	}

	/// <summary>What a player would see: printed a line each.</summary>
	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine("ERROR: " + message); }
	}

	/// <summary>Integer preferences kept in a file, so a second start reads what the first saved.</summary>
	public static class PlayerPrefs
	{
		public static string path = "playerprefs.txt";

		static Dictionary<string, int> Read()
		{
			if (!File.Exists(path)) return new Dictionary<string, int>();
			return File.ReadAllLines(path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]));
		}
		static void Write(Dictionary<string, int> prefs) { File.WriteAllLines(path, prefs.Select(p => p.Key + "=" + p.Value)); }

		public static bool HasKey(string key) { return Read().ContainsKey(key); }
		public static int GetInt(string key, int defaultValue = 0) { return Read().TryGetValue(key, out int v) ? v : defaultValue; }
		public static void SetInt(string key, int value) { var prefs = Read(); prefs[key] = value; Write(prefs); }
		public static void DeleteAll() { Write(new Dictionary<string, int>()); }
	}

	public class TextAsset : Object
	{
		public string text;
	}
	public class Texture : Object { }
	public class Texture2D : Texture { }

	public static class Resources
	{
		static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
		static string Folder { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		/// <summary>
		/// Makes the object a prefab asset: out of the scene, never awake, loadable under that path. Build
		/// it inactive, so that nothing in it wakes, and it is marked active here.
		/// </summary>
		public static void Register(string path, GameObject prefab)
		{
			prefab.asset = true;
			prefab.SetActiveSilently(true);
			prefab.transform.SetParent(null, false);
			Engine.scene.Remove(prefab);
			registered[path] = prefab;
		}

		internal static void Clear()
		{
			foreach (var o in registered.Values) if (o is GameObject go) go.DestroyNow();
			registered.Clear();
		}

		static TextAsset ReadText(string file)
		{
			return new TextAsset { name = Path.GetFileNameWithoutExtension(file), text = File.ReadAllText(file) };
		}

		public static Object Load(string path)
		{
			if (registered.TryGetValue(path, out Object o)) return o;
			string dir = Path.GetDirectoryName(Path.Combine(Folder, path));
			if (!Directory.Exists(dir)) return null;
			string file = Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault();
			return file == null ? null : ReadText(file);
		}

		public static Object[] LoadAll(string path, Type type)
		{
			string dir = Path.Combine(Folder, path);
			if (!Directory.Exists(dir)) return new Object[0];
			return Directory.GetFiles(dir).OrderBy(f => f).Select(ReadText).ToArray();
		}

		public static void UnloadUnusedAssets() { }
	}

	public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer }

	public static class Application
	{
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }
		public static bool CanStreamedLevelBeLoaded(string name) { return SceneManagement.SceneManager.IsRegistered(name); }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	public sealed class ExecuteInEditMode : Attribute { }
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		static string pending;

		public static void Register(string name, Action builder) { builders[name] = builder; }
		internal static bool IsRegistered(string name) { return builders.ContainsKey(name); }
		internal static void Clear() { builders.Clear(); pending = null; }

		/// <summary>The load happens at the start of the next frame; an unknown name changes nothing.</summary>
		public static void LoadScene(string name)
		{
			if (!builders.ContainsKey(name)) { Debug.LogError("Scene '" + name + "' couldn't be loaded"); return; }
			pending = name;
		}

		/// <summary>Destroys what was not kept, then builds the scene; Awake runs once everything is built.</summary>
		internal static void LoadPending()
		{
			if (pending == null) return;
			string name = pending;
			pending = null;
			foreach (var go in Engine.scene.ToArray()) if (!go.keep) go.DestroyNow();
			Debug.Log("[scene] " + name);
			Engine.awakeQueue = new List<Component>();
			try { builders[name](); }
			finally
			{
				var queue = Engine.awakeQueue;
				Engine.awakeQueue = null;
				foreach (var c in queue) Engine.Awaken(c);
			}
		}
	}
}
