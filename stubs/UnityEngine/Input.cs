// Stands in for the Unity engine: input, set by the host between frames (plain code, no device).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { Space }

	public static class Input
	{
		static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		public static Vector3 mousePosition { get; private set; }

		public static void SetMousePosition(Vector3 position) { mousePosition = position; }

		public static void SetKey(string name, bool pressed)
		{
			if (pressed == held.Contains(name)) return;
			if (pressed) { held.Add(name); down.Add(name); }
			else { held.Remove(name); up.Add(name); }
		}

		public static void SetMouseButton(int button, bool pressed)
		{
			SetKey("mouse " + button, pressed);
			if (button == 0) EventSystems.EventSystem.Press(pressed);
		}

		public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

		internal static void EndFrame() { down.Clear(); up.Clear(); }

		static string Name(KeyCode key) { return key.ToString().ToLowerInvariant(); }

		public static bool GetKey(string name) { return held.Contains(name); }
		public static bool GetKeyDown(string name) { return down.Contains(name); }
		public static bool GetKeyDown(KeyCode key) { return GetKeyDown(Name(key)); }
		public static bool GetKeyUp(string name) { return up.Contains(name); }
		public static bool GetMouseButton(int button) { return GetKey("mouse " + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown("mouse " + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp("mouse " + button); }
		/// <summary>
		/// An axis never set gives 0 here, where Unity throws for an axis that isn't set up.
		/// GetAxisRaw below equals GetAxis, without Unity's smoothing.
		/// </summary>
		public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0; }
		public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }
	}
}
