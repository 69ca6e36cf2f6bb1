// Stand-in for UnityEngine's static services: Time, Input, Application, Screen, SystemInfo, QualitySettings, Cursor, Debug and the enums the game uses.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float smoothDeltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public enum KeyCode { None, Escape, KeypadPlus, KeypadMinus }
	public enum DeviceType { Unknown, Handheld, Desktop }
	public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft }
	public enum CursorMode { Auto }
	public static class SleepTimeout { public const int NeverSleep = -1; }

	/// <summary>Keys, buttons and axes are set by the host; a press counts as "down" for the one frame that follows it.</summary>
	public static class Input
	{
		static readonly HashSet<string> held = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
		static readonly HashSet<string> down = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
		static readonly HashSet<string> up = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>(StringComparer.OrdinalIgnoreCase);
		public static Vector3 acceleration;
		public static DeviceOrientation deviceOrientation = DeviceOrientation.LandscapeLeft;

		public static void Press(string name) { if (held.Add(name)) down.Add(name); }
		public static void Release(string name) { if (held.Remove(name)) up.Add(name); }
		public static void SetAxis(string name, float value) { axes[name] = value; }
		internal static void EndFrame() { down.Clear(); up.Clear(); }
		internal static void Reset() { held.Clear(); down.Clear(); up.Clear(); axes.Clear(); acceleration = Vector3.zero; }

		public static bool GetKeyDown(KeyCode k) { return down.Contains(k.ToString()); }
		public static bool GetButtonDown(string b) { return down.Contains(b); }
		public static bool GetButtonUp(string b) { return up.Contains(b); }
		/// <summary>
		/// Returns the set value at once, where Unity's GetAxis moves keyboard and joystick axes
		/// toward their target by the Input Manager's sensitivity and gravity.
		/// </summary>
		public static float GetAxis(string a) { return axes.TryGetValue(a, out float v) ? v : 0; }
	}

	public static class Application
	{
		public static int targetFrameRate = -1;
		public static string persistentDataPath
		{
			get
			{
				string p = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(p)) p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity3d", "game");
				Directory.CreateDirectory(p);
				return p;
			}
		}
		/// <summary>
		/// Only prints the address, where Unity opens it with the system's handler, such as a
		/// browser.
		/// </summary>
		public static void OpenURL(string url) { Engine.Print("[OpenURL] " + url); }
		public static void Quit() { Engine.Print("[Quit]"); Engine.quitRequested = true; }
		public static AsyncOperation LoadLevelAsync(string name) { return SceneManagement.SceneManager.LoadSceneAsync(name); }
	}

	public class AsyncOperation : YieldInstruction { }

	public static class Screen
	{
		public static int width = 1920;
		public static int height = 1080;
		public static float dpi = 96;
		public static int sleepTimeout;
	}

	public static class SystemInfo
	{
		public static DeviceType deviceType = DeviceType.Desktop;
	}

	public static class QualitySettings
	{
		public static int antiAliasing;
		public static int vSyncCount;
	}

	public static class Cursor
	{
		/// <summary>
		/// Empty body: the cursor image never changes, unlike Unity, which shows the given texture.
		/// </summary>
		public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode mode) { }
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Print(message == null ? "Null" : message.ToString()); }
		public static void LogError(object message) { Engine.Print("[error] " + message); }
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name;
	}

	public static class SceneManager
	{
		/// <summary>The scene changes after the current frame.</summary>
		public static AsyncOperation LoadSceneAsync(string name) { Engine.RequestScene(name); return new AsyncOperation(); }
		public static Scene GetActiveScene() { return new Scene { name = Engine.activeScene }; }
	}
}
