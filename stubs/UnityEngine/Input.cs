// Stand-in for the engine's Input and GUI Event: keys, axes, mouse and the device's tilt are set by the start or a test through the stand-in calls below.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		public static Vector3 mousePosition;
		/// <summary>The device's tilt as its accelerometer reads it (in g), set by the start or a test.</summary>
		public static Vector3 acceleration;

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static float GetAxis(string axisName) { float v; return axes.TryGetValue(axisName, out v) ? v : 0f; }
		public static bool GetMouseButton(int button) { return held.Contains(KeyCode.Mouse0 + button); }

		/// <summary>Stand-in call: presses (true) or releases (false) a key from the next frame on; a press also arrives as a GUI KeyDown event.</summary>
		public static void setKey(KeyCode key, bool pressed)
		{
			if (pressed && held.Add(key)) { down.Add(key); Event.current = new Event { type = EventType.KeyDown, keyCode = key }; }
			if (!pressed) held.Remove(key);
		}

		/// <summary>Stand-in call: sets an axis (as named in the game's input settings) until it is set again.</summary>
		public static void setAxis(string axisName, float value) { axes[axisName] = value; }

		internal static void endFrame() { down.Clear(); }

		internal static void reset() { held.Clear(); down.Clear(); axes.Clear(); acceleration = Vector3.zero; }
	}

	public enum EventType { KeyDown = 4, Layout = 8 }

	public class Event
	{
		public static Event current = new Event();
		public EventType type = EventType.Layout;
		public KeyCode keyCode = KeyCode.None;
	}
}
