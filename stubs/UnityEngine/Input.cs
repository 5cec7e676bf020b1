// Stand-in for the engine's Input and KeyCode: buttons, keys and the mouse as the host drives them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None, Backspace, Tab, Return, Escape, Space, Delete, Insert, Home, End, PageUp, PageDown,
		UpArrow, DownArrow, LeftArrow, RightArrow,
		Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Keypad0, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9, KeypadEnter,
		F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		LeftShift, RightShift, LeftControl, RightControl, LeftAlt, RightAlt,
		Mouse0, Mouse1, Mouse2
	}

	public static class Input
	{
		static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();
		static readonly HashSet<string> nextDown = new HashSet<string>(), nextUp = new HashSet<string>();
		static Vector2 scroll, nextScroll;
		internal static Vector3 mouse;

		// "Fire1" is mouse button 0, "Cancel" Escape, "Submit" Return; key names as KeyCode names
		// ("LeftControl") or the engine's spellings ("left ctrl", "a", "1", "mouse 0").
		internal static string Canonical(string name)
		{
			switch (name)
			{
				case "Fire1": return "Mouse0";
				case "Fire2": return "Mouse1";
				case "Fire3": return "Mouse2";
				case "Cancel": return "Escape";
				case "Submit": return "Return";
				case "Jump": return "Space";
			}
			var n = name.Replace(" ", "").Replace("ctrl", "control").Replace("enter", "return");
			if (n.Length == 1 && char.IsDigit(n[0])) return "Alpha" + n;
			if (n.StartsWith("[") && n.EndsWith("]")) n = "Keypad" + n.Trim('[', ']');
			if (n == "up" || n == "down" || n == "left" || n == "right") n += "arrow";
			return n.Length > 0 && !char.IsDigit(n[0]) && Enum.TryParse<KeyCode>(n, true, out var k) ? k.ToString() : name;
		}

		internal static void Press(string name)
		{
			var c = Canonical(name);
			if (held.Add(c)) nextDown.Add(c);
		}
		internal static void Release(string name)
		{
			var c = Canonical(name);
			if (held.Remove(c)) nextUp.Add(c);
		}
		internal static void Scroll(Vector2 delta) => nextScroll += delta;
		internal static void BeginFrame()
		{
			down.UnionWith(nextDown); up.UnionWith(nextUp); nextDown.Clear(); nextUp.Clear();
			scroll = nextScroll; nextScroll = Vector2.zero;
		}
		internal static void EndFrame() { down.Clear(); up.Clear(); scroll = Vector2.zero; }
		internal static void Reset() { held.Clear(); EndFrame(); nextDown.Clear(); nextUp.Clear(); nextScroll = Vector2.zero; mouse = Vector3.zero; }

		public static Vector3 mousePosition => mouse;
		public static Vector2 mouseScrollDelta => scroll;

		/// <summary>
		/// An unknown button name just reads false here; the engine throws for a button its Input
		/// Manager does not define.
		/// </summary>
		public static bool GetButton(string buttonName) => held.Contains(Canonical(buttonName));
		public static bool GetButtonDown(string buttonName) => down.Contains(Canonical(buttonName));
		public static bool GetButtonUp(string buttonName) => up.Contains(Canonical(buttonName));
		public static bool GetKey(KeyCode key) => held.Contains(key.ToString());
		public static bool GetKeyDown(KeyCode key) => down.Contains(key.ToString());
		public static bool GetKeyUp(KeyCode key) => up.Contains(key.ToString());
		/// <summary>
		/// An unrecognised key name reads false. The engine throws for a key name it does not know.
		/// </summary>
		public static bool GetKey(string name) => held.Contains(Canonical(name));
		public static bool GetKeyDown(string name) => down.Contains(Canonical(name));
		public static bool GetKeyUp(string name) => up.Contains(Canonical(name));

		// "Horizontal": A/LeftArrow and D/RightArrow; "Vertical": S/DownArrow and W/UpArrow; "Mouse ScrollWheel": the scroll.
		public static float GetAxisRaw(string axisName)
		{
			switch (axisName)
			{
				case "Horizontal": return Dir(KeyCode.D, KeyCode.RightArrow) - Dir(KeyCode.A, KeyCode.LeftArrow);
				case "Vertical": return Dir(KeyCode.W, KeyCode.UpArrow) - Dir(KeyCode.S, KeyCode.DownArrow);
				case "Mouse ScrollWheel": return scroll.y;
				// Mouse movement axes and any other name read 0 here. The engine reads axes from
				// its Input Manager settings and throws for an axis it does not define.
				default: return 0;
			}
		}
		static float Dir(KeyCode a, KeyCode b) => GetKey(a) || GetKey(b) ? 1 : 0;
	}
}
