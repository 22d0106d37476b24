// Stand-in for the Unity engine's services (not this project's code): Time, Input, Screen,
// Application, Resources, SystemInfo, Debug and PlayerPrefs. The host feeds Input and sets the
// platform and the preferences file; the rest follows the engine's plain meaning.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		/// <summary>The length of one frame before scaling: 1/30 s.</summary>
		public const float frameTime = 1f / 30f;
		public static float deltaTime { get; private set; }
		public static float time { get; private set; }
		public static int frameCount { get; private set; }
		public static float timeScale = 1f;

		internal static void Advance()
		{
			frameCount++;
			deltaTime = frameTime * timeScale;
			time += deltaTime;
		}

		internal static void Reset()
		{
			deltaTime = time = 0;
			frameCount = 0;
			timeScale = 1f;
		}
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public enum KeyCode { None, Escape, Menu, Space, Return }

	/// <summary>Touches, keys and tilt, as the host's commands set them for the next frame.</summary>
	public static class Input
	{
		static readonly List<Touch> touches = new List<Touch>();
		static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> keysPressed = new HashSet<KeyCode>();
		public static Vector3 acceleration;

		public static int touchCount { get { return touches.Count; } }
		public static Touch GetTouch(int index) { return touches[index]; }
		public static bool GetMouseButton(int button) { return button == 0 && touches.Count > 0; }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

		/// <summary>A touch at screen point (x, y), origin bottom-left: begun now, lifted after the next frame.</summary>
		public static void Touch(float x, float y)
		{
			touches.Add(new Touch { fingerId = touches.Count, position = new Vector2(x, y), phase = TouchPhase.Began });
		}

		public static void PressKey(KeyCode key) { keysPressed.Add(key); }

		internal static void BeginFrame()
		{
			keysDown.Clear();
			keysDown.UnionWith(keysPressed);
			keysPressed.Clear();
		}

		/// <summary>A touch that began this frame ends in the next; an ended one goes away.</summary>
		internal static void EndFrame()
		{
			touches.RemoveAll(t => t.phase == TouchPhase.Ended);
			for (int i = 0; i < touches.Count; i++) touches[i] = new Touch { fingerId = touches[i].fingerId, position = touches[i].position, phase = TouchPhase.Ended };
			keysDown.Clear();
		}

		internal static void Reset()
		{
			touches.Clear();
			keysDown.Clear();
			keysPressed.Clear();
			acceleration = Vector3.zero;
		}
	}

	public static class Screen
	{
		public static int width = 800;
		public static int height = 480;
		public static int sleepTimeout = -2;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer }

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public class AsyncOperation
	{
		public bool isDone { get; internal set; }
	}

	public static class Application
	{
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static int loadedLevel { get; internal set; }
		public static int targetFrameRate;
		public static string unityVersion = "3.5.7f6";
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

		public static AsyncOperation LoadLevelAsync(int index) { return Engine.LoadLevelAsync(index); }

		public static void OpenURL(string url) { Engine.Print("url: " + url); }

		public static void Quit()
		{
			Engine.Print("quit");
			Engine.QuitRequested = true;
		}
	}

	public static class Resources
	{
		/// <summary>With no art here, a material asked for by name is a blank placeholder of that name.</summary>
		public static Object Load(string path, Type type)
		{
			if (type == typeof(Material)) return new Material(Shader.Find("Diffuse")) { name = path.Substring(path.LastIndexOf('/') + 1) };
			return null;
		}

		public static void UnloadUnusedAssets() { }
	}

	public static class SystemInfo
	{
		public static string deviceModel { get { return Environment.MachineName; } }
		public static string operatingSystem { get { return Environment.OSVersion.VersionString; } }
		public static string deviceUniqueIdentifier { get { return Environment.MachineName.ToLowerInvariant(); } }
	}

	/// <summary>Debug.Log goes to standard error, away from the host's output.</summary>
	public static class Debug
	{
		public static int exceptionCount;
		public static void Log(object message) { Console.Error.WriteLine(message); }
		public static void LogWarning(object message) { Console.Error.WriteLine("warning: " + message); }
		public static void LogError(object message) { Console.Error.WriteLine("error: " + message); }
		public static void LogException(Exception e)
		{
			exceptionCount++;
			Console.Error.WriteLine("exception: " + e);
		}
	}

	/// <summary>Saved preferences, written to the host's --prefs file on every change.</summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, string> values = new Dictionary<string, string>();
		static string file;

		public static void Open(string path)
		{
			values.Clear();
			file = path;
			if (file == null || !File.Exists(file)) return;
			foreach (string line in File.ReadAllLines(file))
			{
				int tab = line.IndexOf('\t');
				if (tab > 0) values[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
			}
		}

		static void Save()
		{
			if (file != null) File.WriteAllLines(file, values.Select(kv => Uri.EscapeDataString(kv.Key) + "\t" + Uri.EscapeDataString(kv.Value)));
		}

		public static bool HasKey(string key) { return values.ContainsKey(key); }

		public static int GetInt(string key, int defaultValue = 0)
		{
			return values.TryGetValue(key, out string v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return values.TryGetValue(key, out string v) ? v : defaultValue;
		}

		public static void SetInt(string key, int value) { SetString(key, value.ToString(CultureInfo.InvariantCulture)); }

		public static void SetString(string key, string value)
		{
			values[key] = value;
			Save();
		}
	}
}
