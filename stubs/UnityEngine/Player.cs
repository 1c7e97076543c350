// Stands in for the Unity engine: the player loop that the host drives (scenes, frames, lifecycle messages),
// and the small static services (Time, Screen, Application, Debug, PlayerPrefs, Resources).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Player
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Component> components = new List<Component>();
		internal static readonly List<Object> pendingDestroy = new List<Object>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static bool building;
		internal static string pendingScene;
		static readonly List<Collider[]> touching = new List<Collider[]>();

		public static void RegisterScene(string name, Action builder) { scenes[name] = builder; }

		public static IEnumerable<GameObject> Objects { get { return objects.ToArray(); } }

		public static void Frames(int count)
		{
			for (int i = 0; i < count; i++) Frame();
		}

		public static void Frame()
		{
			DestroyPending();
			Time.time += Time.deltaTime;
			MonoBehaviour[] starting;
			while ((starting = Live().Where(b => !b.started).ToArray()).Length > 0)
				foreach (MonoBehaviour b in starting)
				{
					b.started = true;
					b.Send("Start");
				}
			foreach (MonoBehaviour b in Live())
				if (b.started && b.isActiveAndEnabled) b.Send("Update");
			foreach (Coroutine c in coroutines.ToArray())
				if (!c.owner || (c.owner.gameObject.activeInHierarchy && Time.time >= c.wakeTime && !Step(c)))
					coroutines.Remove(c);
			// Unity sends trigger messages in its physics step, before Update. This stub sends
			// them after Update and coroutines.
			Physics.SendTriggers(touching);
			DestroyPending();
			if (pendingScene != null) LoadNow();
			Input.EndFrame();
		}

		static IEnumerable<MonoBehaviour> Live()
		{
			return components.OfType<MonoBehaviour>().Where(b => b.awoken && b.isActiveAndEnabled).ToArray();
		}

		// Also at the start of a frame: what the host's input events destroyed between frames goes first.
		static void DestroyPending()
		{
			while (pendingDestroy.Count > 0)
			{
				Object o = pendingDestroy[0];
				pendingDestroy.RemoveAt(0);
				DestroyNow(o);
			}
		}

		internal static bool Step(Coroutine c)
		{
			if (!c.routine.MoveNext()) return false;
			c.wakeTime = c.routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
			return true;
		}

		static void LoadNow()
		{
			string name = pendingScene;
			pendingScene = null;
			foreach (GameObject g in objects.ToArray())
				if (g && g.transform.parent == null && !g.keepOnLoad) DestroyNow(g);
			touching.Clear();
			EventSystems.EventSystem.ResetPointer();
			building = true;
			try { scenes[name](); }
			finally { building = false; }
			foreach (GameObject g in objects.ToArray())
				if (g.transform.parent == null) AwakeAll(g);
		}

		internal static void AwakeAll(GameObject root)
		{
			if (building || root.isAsset || !root.activeInHierarchy) return;
			foreach (Component c in root.Components)
				if (c is MonoBehaviour b && !b.awoken) Awake(b);
			foreach (Transform child in root.transform) AwakeAll(child.gameObject);
		}

		internal static void Awake(MonoBehaviour b)
		{
			b.awoken = true;
			b.Send("Awake");
		}

		internal static void DestroyNow(Object o)
		{
			if (!o) return;
			if (o is Component c)
			{
				c.gameObject.components.Remove(c);
				Forget(c);
				return;
			}
			GameObject g = (GameObject)o;
			foreach (Transform child in g.transform) DestroyNow(child.gameObject);
			g.transform.parent?.children.Remove(g.transform);
			foreach (Component comp in g.Components) Forget(comp);
			objects.Remove(g);
			g.destroyed = true;
		}

		static void Forget(Component c)
		{
			c.destroyed = true;
			components.Remove(c);
			coroutines.RemoveAll(r => r.owner == c);
		}

		internal static void MakeAsset(GameObject g)
		{
			g.isAsset = true;
			objects.Remove(g);
			foreach (Component c in g.Components) components.Remove(c);
			foreach (Transform child in g.transform) MakeAsset(child.gameObject);
		}

		internal static GameObject Clone(GameObject original)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			bool wasBuilding = building;
			building = true;
			GameObject copy = CopyTree(original, null, map);
			foreach (Object o in map.Values)
				if (o is Component c && !(c is Transform)) Remap(c, map);
			building = wasBuilding;
			AwakeAll(copy);
			return copy;
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject g = new GameObject(parent == null ? src.name + "(Clone)" : src.name);
			g.tag = src.tag;
			g.layer = src.layer;
			g.SetActive(src.activeSelf);
			if (src.transform is RectTransform) g.AddComponent<RectTransform>();
			map[src] = g;
			map[src.transform] = g.transform;
			foreach (Component c in src.Components)
			{
				if (c is Transform) continue;
				Component copy = (Component)MemberwiseCopy(c);
				copy.gameObject = g;
				g.components.Add(copy);
				components.Add(copy);
				copy.OnCloned();
				map[c] = copy;
			}
			Transform t = g.transform;
			if (parent == null)
			{
				t.localPosition = src.transform.position;
				t.localRotation = src.transform.rotation;
			}
			else
			{
				t.SetParent(parent, false);
				t.localPosition = src.transform.localPosition;
				t.localRotation = src.transform.localRotation;
			}
			t.localScale = src.transform.localScale;
			if (t is RectTransform r)
			{
				RectTransform s = (RectTransform)src.transform;
				r.anchorMin = s.anchorMin; r.anchorMax = s.anchorMax; r.pivot = s.pivot;
				r.sizeDelta = s.sizeDelta; r.offsetMin = s.offsetMin; r.offsetMax = s.offsetMax;
			}
			foreach (Transform child in src.transform) CopyTree(child.gameObject, t, map);
			return g;
		}

		static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		static object MemberwiseCopy(object o) { return memberwiseClone.Invoke(o, null); }

		static void Remap(Component c, Dictionary<Object, Object> map)
		{
			for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object value = f.GetValue(c);
					if (value is Object o && map.TryGetValue(o, out Object mapped)) f.SetValue(c, mapped);
					else if (value is Events.UnityEventBase e) f.SetValue(c, e.Copy());
				}
			}
		}
	}

	public static class Time
	{
		/// <summary>
		/// Unity measures each frame's duration. Here the step is fixed unless the host sets it.
		/// </summary>
		public static float deltaTime = 1f / 60f;
		public static float time;
	}

	public static class Screen
	{
		/// <summary>
		/// Unlike Unity, which reports the real window, the screen size is fixed unless the host
		/// sets it.
		/// </summary>
		public static int width = 1280;
		public static int height = 720;
	}

	public static class Application
	{
		public static bool isPlaying { get { return true; } }
		/// <summary>
		/// Unity returns a per-user app folder. This stub returns the process's current directory.
		/// </summary>
		public static string persistentDataPath { get { return Directory.GetCurrentDirectory(); } }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// The body is empty, so nothing is stored. Unity saves the value under the key.
		/// </summary>
		public static void SetInt(string key, int value) { }
	}

	public static class Resources
	{
		/// <summary>
		/// Unlike Unity, which loads a stored asset, this reads a text file and builds an object
		/// with one child per non-blank line.
		/// </summary>
		public static Object Load(string path)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
			if (!File.Exists(file)) return null;
			GameObject g = new GameObject(Path.GetFileName(path), typeof(MeshRenderer));
			foreach (string line in File.ReadAllLines(file))
				if (line.Trim().Length > 0) new GameObject(line.Trim(), typeof(MeshRenderer)).transform.SetParent(g.transform, false);
			Player.MakeAsset(g);
			return g;
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(string sceneName) { Player.pendingScene = sceneName; }
	}
}
