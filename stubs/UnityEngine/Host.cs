// Stands in for the Unity 4 engine's player loop and services: Host (not Unity: the frames, scenes and input
// that the engine gets from the device) and Time, Application, Input, Resources, Debug, Screen, Random, LayerMask.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		internal static List<GameObject> s_objects = new List<GameObject>();
		internal static List<Object> s_pendingDestroy = new List<Object>();
		internal static bool s_building;
		internal static bool s_endOfFrame;
		internal static string s_pendingLevel;
		static List<string> s_sceneNames = new List<string>();
		static Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
		static Dictionary<string, int> s_layers = new Dictionary<string, int>();
		static Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();

		public static readonly List<string> Output = new List<string>();
		public static readonly List<string> Errors = new List<string>();
		public static bool Echo = true;
		public static bool QuitRequested;

		public static void RegisterScene(string name, Action build)
		{
			s_sceneNames.Add(name);
			s_scenes[name] = build;
		}

		public static void DeclareLayer(string name, int layer) { s_layers[name] = layer; }

		internal static int Layer(string name) { return s_layers.ContainsKey(name) ? s_layers[name] : -1; }

		public static void MakePrefab(GameObject go) { go.m_prefab = true; }

		public static IEnumerable<GameObject> Roots
		{
			get { return s_objects.FindAll(go => go.transform.parent == null && !go.m_prefab); }
		}

		public static void PressKey(KeyCode key) { Input.s_nextKeys.Add(key); }

		public static void Touch(Vector2 position, int fingers, float seconds = 0)
		{
			Input.s_touches = new Touch[fingers];
			for (int i = 0; i < fingers; i++)
				Input.s_touches[i].position = position;
			Input.s_touchUntil = Time.realtimeSinceStartup + Math.Max(seconds, 0.001f);
		}

		public static void Tilt(Vector3 acceleration) { Input.acceleration = acceleration; }

		public static void Print(string line)
		{
			Output.Add(line);
			if (Echo)
				Console.WriteLine(line);
		}

		internal static void Error(Exception e)
		{
			if (e is TargetInvocationException && e.InnerException != null)
				e = e.InnerException;
			Errors.Add(e.ToString());
			Print("Exception: " + e);
		}

		// Loads a scene now, as the engine does with the first scene and at the end of a frame that asked for one
		public static void LoadScene(string name)
		{
			s_pendingLevel = null;
			foreach (GameObject go in s_objects.ToArray())
				if (go.transform.parent == null && !go.m_keep)
					go.DestroyTree();
			Application.loadedLevelName = name;
			Print("Scene loaded: " + name);
			int first = s_objects.Count;
			s_building = true;
			try
			{
				s_scenes[name]();
			}
			finally
			{
				s_building = false;
			}
			foreach (GameObject go in s_objects.GetRange(first, s_objects.Count - first))
				if (go.transform.parent == null && go.activeInHierarchy)
					Activated(go, true);
			foreach (MonoBehaviour mb in Behaviours())
				if (mb.m_awake && mb.enabled)
					Send(mb, "OnLevelWasLoaded", s_sceneNames.IndexOf(name));
		}

		public static void Step(float seconds)
		{
			Time.frameCount++;
			Time.realtimeSinceStartup += seconds;
			Time.deltaTime = seconds * Time.timeScale;
			Time.time += Time.deltaTime;
			Input.s_keys = Input.s_nextKeys;
			Input.s_nextKeys = new HashSet<KeyCode>();

			List<MonoBehaviour> behaviours = Behaviours();
			foreach (MonoBehaviour mb in behaviours)
			{
				if (!mb.m_started && mb.m_awake && mb.enabled && mb.gameObject.activeInHierarchy)
				{
					mb.m_started = true;
					Send(mb, "Start", null);
				}
			}
			// Only Update runs each frame; unlike Unity, no FixedUpdate, LateUpdate or physics
			// step happens.
			foreach (MonoBehaviour mb in behaviours)
				if (mb.m_started && mb.enabled && mb.gameObject.activeInHierarchy)
					Send(mb, "Update", null);
			Resume(false);
			s_endOfFrame = true;
			Resume(true);
			s_endOfFrame = false;

			foreach (Object o in s_pendingDestroy.ToArray())
				Object.DestroyImmediate(o);
			s_pendingDestroy.Clear();
			if (Time.realtimeSinceStartup >= Input.s_touchUntil)
				Input.s_touches = new Touch[0];
			if (s_pendingLevel != null)
				LoadScene(s_pendingLevel);
		}

		public static void Run(float seconds)
		{
			for (int i = 0; i < Math.Round(seconds * 30) && !QuitRequested; i++)
				Step(1 / 30f);
		}

		// Ends everything: every object is destroyed, time, input and output start again
		public static void Reset()
		{
			foreach (GameObject go in s_objects.ToArray())
				if (go.transform.parent == null)
					go.DestroyTree();
			foreach (GameObject go in s_objects)
				go.m_destroyed = true;
			s_objects.Clear();
			s_pendingDestroy.Clear();
			s_pendingLevel = null;
			Time.Reset();
			Input.s_keys.Clear();
			Input.s_nextKeys.Clear();
			Input.s_touches = new Touch[0];
			Input.acceleration = new Vector3(0, 0, -1);
			Physics2D.gravity = new Vector2(0, -9.81f);
			Physics.gravity = new Vector3(0, -9.81f, 0);
			Social.Reset();
			Random.Seed(0);
			Output.Clear();
			Errors.Clear();
			QuitRequested = false;
		}

		static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in s_objects.ToArray())
				foreach (Component c in go.m_components)
					if (c is MonoBehaviour)
						list.Add((MonoBehaviour)c);
			return list;
		}

		static void Resume(bool endOfFrame)
		{
			foreach (MonoBehaviour mb in Behaviours())
				foreach (Coroutine co in mb.m_coroutines.ToArray())
					if (co.Ready(endOfFrame))
						co.MoveNext();
		}

		// The object's place in the active hierarchy changed: its components and active children wake or sleep
		internal static void Activated(GameObject go, bool active)
		{
			foreach (Component c in go.m_components.ToArray())
			{
				if (active)
					Wake(c);
				else
					Sleep(c, false);
			}
			foreach (Transform child in go.transform.m_children.ToArray())
				if (child.gameObject.activeSelf)
					Activated(child.gameObject, active);
		}

		internal static void Wake(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null)
				return;
			if (!mb.m_awake)
			{
				mb.m_awake = true;
				Send(mb, "Awake", null);
			}
			if (mb.enabled && !mb.m_destroyed && mb.gameObject.activeInHierarchy)
				Send(mb, "OnEnable", null);
		}

		internal static void Sleep(Component c, bool destroying)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null || !mb.m_awake)
				return;
			if (mb.enabled && (!destroying || mb.gameObject.activeInHierarchy))
				Send(mb, "OnDisable", null);
			mb.StopAllCoroutines();
			if (destroying)
				Send(mb, "OnDestroy", null);
		}

		// A message by name to one behaviour, at any visibility, as the engine sends them
		internal static object Send(MonoBehaviour mb, string methodName, object value)
		{
			Type type = mb.GetType();
			string key = type.FullName + "." + methodName + (value == null ? "" : "/1");
			MethodInfo method;
			if (!s_methods.TryGetValue(key, out method))
			{
				for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					MethodInfo[] methods = Array.FindAll(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly), m => m.Name == methodName);
					method = Array.Find(methods, m => m.GetParameters().Length == (value == null ? 0 : 1)) ?? Array.Find(methods, m => m.GetParameters().Length == 0);
				}
				s_methods[key] = method;
			}
			if (method == null)
				return null;
			try
			{
				return method.Invoke(mb, method.GetParameters().Length == 0 ? null : new object[] { value });
			}
			catch (Exception e)
			{
				Error(e);
				return null;
			}
		}

		internal static void SendToAll(string methodName)
		{
			foreach (MonoBehaviour mb in Behaviours())
				if (mb.m_awake && mb.gameObject.activeInHierarchy)
					Send(mb, methodName, null);
		}
	}

	public static class Time
	{
		public static float deltaTime;
		public static float timeScale = 1;
		public static float realtimeSinceStartup;
		public static float time;
		public static int frameCount;

		internal static void Reset()
		{
			deltaTime = time = realtimeSinceStartup = 0;
			timeScale = 1;
		}
	}

	public static class Application
	{
		public static string persistentDataPath;
		public static string loadedLevelName;

		public static void LoadLevel(string name) { Host.s_pendingLevel = name; }

		/// <summary>
		/// Only prints the URL; Unity opens it in the device's browser.
		/// </summary>
		public static void OpenURL(string url) { Host.Print("OpenURL: " + url); }

		public static void Quit()
		{
			Host.SendToAll("OnApplicationQuit");
			Host.QuitRequested = true;
			Host.Print("Application.Quit");
		}
	}

	public struct Touch
	{
		/// <summary>
		/// Carries only a position; Unity's Touch also has fingerId, phase and deltaPosition.
		/// </summary>
		public Vector2 position;
	}

	public static class Input
	{
		internal static HashSet<KeyCode> s_keys = new HashSet<KeyCode>();
		internal static HashSet<KeyCode> s_nextKeys = new HashSet<KeyCode>();
		internal static Touch[] s_touches = new Touch[0];
		internal static float s_touchUntil;

		public static Vector3 acceleration = new Vector3(0, 0, -1);
		public static bool GetKeyDown(KeyCode key) { return s_keys.Contains(key); }
		public static int touchCount { get { return s_touches.Length; } }
		public static Touch[] touches { get { return s_touches; } }
	}

	public static class Resources
	{
		// The file Resources/<path>.* beside the program, as a TextAsset or a Sprite named after it
		public static Object Load(string path, Type type)
		{
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
			string[] files = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*") : new string[0];
			if (files.Length == 0)
				return null;
			// A Sprite comes back blank, and any other type is read as text; Unity returns the
			// stored asset, or null if it isn't of that type.
			Object asset = type == typeof(Sprite) ? (Object)new Sprite() : new TextAsset(File.ReadAllText(files[0]));
			asset.name = Path.GetFileName(path);
			return asset;
		}

		/// <summary>
		/// Does nothing; Unity frees assets no longer referenced and returns an AsyncOperation.
		/// </summary>
		public static void UnloadUnusedAssets() { }
	}

	public static class Debug
	{
		public static void Log(object message) { Host.Print(message + ""); }
		/// <summary>
		/// Printed like Log, with no marker; Unity records it as a warning.
		/// </summary>
		public static void LogWarning(object message) { Host.Print(message + ""); }
		public static void LogError(object message) { Host.Print("Error: " + message); }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed, writable values; Unity reports the real screen size through read-only properties.
		/// </summary>
		public static int width = 960;
		public static int height = 640;
	}

	public static class Random
	{
		static System.Random s_random = new System.Random();

		internal static void Seed(int seed) { s_random = new System.Random(seed); }

		public static int Range(int min, int max) { return max <= min ? min : s_random.Next(min, max); }
		/// <summary>
		/// Never returns max, since NextDouble stays below 1; Unity's float Range includes max.
		/// </summary>
		public static float Range(float min, float max) { return min + (float)s_random.NextDouble() * (max - min); }
		public static float value { get { return (float)s_random.NextDouble(); } }
	}

	public struct LayerMask
	{
		public static int NameToLayer(string layerName) { return Host.Layer(layerName); }
	}
}
