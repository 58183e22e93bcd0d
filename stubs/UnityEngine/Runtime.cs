// Stand-in for the Unity engine, not the engine itself: time, levels, platform, log and input, with
// only the members that the game calls. Input is fed by the program that runs the frames, through
// the members marked as the host's.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace UnityEngine {
	public static class Time {
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float timeScale { get; set; } = 1;
	}

	public enum RuntimePlatform {
		OSXEditor,
		OSXPlayer,
		WindowsPlayer,
		OSXWebPlayer,
		OSXDashboardPlayer,
		WindowsEditor,
		LinuxPlayer
	}

	public static class Application {
		public static string loadedLevelName { get; internal set; }

		public static RuntimePlatform platform {
			get {
				if (OperatingSystem.IsWindows()) {
					return RuntimePlatform.WindowsPlayer;
				}
				return OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
			}
		}

		// The level is loaded at the end of the frame.
		public static void LoadLevel(string name) {
			Engine.levelToLoad = name;
		}
	}

	public static class Debug {
		// As in a development build.
		public static bool isDebugBuild { get { return true; } }

		public static void LogError(object message) {
			Console.Error.WriteLine(message);
		}
	}

	public enum KeyCode {
		None = 0,
		Backspace = 8,
		Return = 13,
		Escape = 27,
		M = 109,
		JoystickButton0 = 330,
		JoystickButton7 = 337,
		JoystickButton9 = 339,
		JoystickButton16 = 346
	}

	public enum TouchPhase {
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public struct Touch {
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input {
		static readonly HashSet<string> pressed = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static bool click, clicked;

		public static bool multiTouchEnabled { get; set; }
		public static Touch[] touches { get; private set; } = new Touch[0];

		// A key is down and held for one frame, and up in the frame after.
		public static bool GetKey(string name) { return down.Contains(name); }
		public static bool GetKeyDown(string name) { return down.Contains(name); }
		public static bool GetKeyUp(string name) { return up.Contains(name); }
		public static bool GetKey(KeyCode key) { return GetKey(Name(key)); }
		public static bool GetKeyDown(KeyCode key) { return GetKeyDown(Name(key)); }
		public static bool GetKeyUp(KeyCode key) { return GetKeyUp(Name(key)); }
		public static bool GetMouseButtonDown(int button) { return button == 0 && clicked; }

		public static float GetAxis(string axisName) {
			float value;
			axes.TryGetValue(axisName, out value);
			return value;
		}

		// The host's: a KeyCode name or a key string goes down in the next frame; a button of one
		// joystick is also the button of any joystick.
		public static void PressKey(string name) {
			KeyCode key;
			name = Enum.TryParse(name, out key) ? Name(key) : name;
			pressed.Add(name);
			Match joystick = Regex.Match(name, @"^joystick \d+ (button \d+)$");
			if (joystick.Success) {
				pressed.Add("joystick " + joystick.Groups[1].Value);
			}
		}

		// The host's: mouse button 0 goes down in the next frame.
		public static void Click() {
			click = true;
		}

		// The host's.
		public static void SetAxis(string axisName, float value) {
			axes[axisName] = value;
		}

		// The host's.
		public static void SetTouches(Touch[] fingers) {
			touches = fingers;
		}

		internal static void NextFrame() {
			up.Clear();
			up.UnionWith(down);
			down.Clear();
			down.UnionWith(pressed);
			pressed.Clear();
			clicked = click;
			click = false;
		}

		internal static void Reset() {
			pressed.Clear();
			down.Clear();
			up.Clear();
			axes.Clear();
			click = clicked = false;
			touches = new Touch[0];
		}

		static string Name(KeyCode key) {
			string name = key.ToString();
			return name.StartsWith("JoystickButton") ? "joystick button " + name.Substring(14) : name.ToLowerInvariant();
		}
	}
}
