// Stand-in for the Unity engine's static services: Time, Input, Debug, Application, Screen, Resources, PlayerPrefs,
// LayerMask, Physics (finds nothing), RenderSettings, and the yield instructions, enums and attributes the game uses.
// Settings: PlayerPrefs file (UNITY_PLAYERPREFS, else PlayerPrefs.txt beside the program), Resources folder
// (UNITY_RESOURCES, else Resources/ beside the program), whose Settings/Layers.txt and Settings/Input.txt hold the
// project's layers and named input buttons.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		/// <summary>
		/// Returns the same value as time, unlike Unity, where fixedTime advances only in whole
		/// fixedDeltaTime steps as the physics loop runs.
		/// </summary>
		public static float fixedTime { get { return time; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;
		internal static void Advance(float step) { deltaTime = step * timeScale; time += deltaTime; }
		internal static void Reset() { time = 0; deltaTime = 0; timeScale = 1f; }
	}

	public static class Input
	{
		static HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();
		static HashSet<string> pressed = new HashSet<string>(), releasing = new HashSet<string>(), holding = new HashSet<string>();
		static Dictionary<string, float> axes = new Dictionary<string, float>();
		static Dictionary<string, string> buttons;
		static string typed = "", typing = "";
		public static string[] joystickNames = new string[0];
		public static Vector3 mousePosition { get; set; }
		public static Vector2 mouseScrollDelta { get; set; }

		// A key ("a", "escape", "joystick 1 button 7") or a named button ("KB0_Attack") pressed for one frame,
		// released on the frame after.
		public static void Press(string name) { pressed.Add(name.ToLowerInvariant()); }
		// The same, held down from the next frame until released.
		public static void Hold(string name) { holding.Add(name.ToLowerInvariant()); Press(name); }
		public static void Release(string name) { holding.Remove(name.ToLowerInvariant()); releasing.Add(name.ToLowerInvariant()); }
		public static void SetAxis(string name, float value) { axes[name.ToLowerInvariant()] = value; }
		public static void Type(string text) { typing += text; }

		internal static void NextFrame()
		{
			up = new HashSet<string>(releasing); held.ExceptWith(releasing);
			down = new HashSet<string>(pressed); held.UnionWith(pressed);
			releasing = pressed; releasing.ExceptWith(holding); pressed = new HashSet<string>();
			typed = typing; typing = "";
		}
		internal static void Reset() { held.Clear(); down.Clear(); up.Clear(); pressed.Clear(); releasing.Clear(); holding.Clear(); axes.Clear(); typed = typing = ""; }

		static string[] Keys(string button)
		{
			if (buttons == null)
			{
				buttons = new Dictionary<string, string>();
				foreach (string line in Resources.ReadSetting("Input"))
				{
					int i = line.IndexOf(':');
					if (i > 0) buttons[line.Substring(0, i).Trim().ToLowerInvariant()] = line.Substring(i + 1).Trim().ToLowerInvariant();
				}
			}
			string key;
			string n = button.ToLowerInvariant();
			return buttons.TryGetValue(n, out key) ? new[] { key, n } : new[] { n };
		}
		static string KeyName(KeyCode key) { return key >= KeyCode.Alpha0 && key <= KeyCode.Alpha9 ? ((int)(key - KeyCode.Alpha0)).ToString() : key.ToString().ToLowerInvariant(); }

		public static bool GetKey(string name) { return held.Contains(name.ToLowerInvariant()); }
		public static bool GetKey(KeyCode key) { return GetKey(KeyName(key)); }
		public static bool GetKeyDown(string name) { return down.Contains(name.ToLowerInvariant()); }
		public static bool GetKeyUp(string name) { return up.Contains(name.ToLowerInvariant()); }
		public static bool GetKeyUp(KeyCode key) { return GetKeyUp(KeyName(key)); }
		/// <summary>
		/// A name that is neither in Settings/Input.txt nor a held key reads as not pressed here,
		/// unlike Unity, which throws an ArgumentException for a button that is not set up.
		/// </summary>
		public static bool GetButton(string buttonName) { return Keys(buttonName).Any(held.Contains); }
		public static bool GetButtonDown(string buttonName) { return Keys(buttonName).Any(down.Contains); }
		public static bool GetButtonUp(string buttonName) { return Keys(buttonName).Any(up.Contains); }
		public static bool GetMouseButton(int button) { return held.Contains("mouse " + button); }
		// "Joy0_Axis2-" is the project's inverted axis: it reads "Joy0_Axis2" turned round.
		public static float GetAxis(string axisName)
		{
			float v;
			string n = axisName.ToLowerInvariant();
			// An axis that was never set reads 0 here, unlike Unity, which throws an
			// ArgumentException for an axis that is not set up; values also change at once, with
			// none of Unity's smoothing or sensitivity.
			return axes.TryGetValue(n, out v) ? v : n.EndsWith("-") ? -GetAxis(n.TrimEnd('-')) : 0f;
		}
		public static string[] GetJoystickNames() { return joystickNames; }
		public static bool anyKeyDown { get { return down.Count > 0; } }
		public static string inputString { get { return typed; } }
	}

	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Debug
	{
		public static void Log(object message) { Log(LogType.Log, message == null ? "Null" : message.ToString(), ""); }
		public static void LogWarning(object message) { Log(LogType.Warning, message + "", ""); }
		public static void LogError(object message) { Log(LogType.Error, message + "", ""); }
		internal static void Log(LogType type, string text, string stack)
		{
			Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
			Application.RaiseLog(text, stack, type);
		}
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		internal static void RaiseLog(string text, string stack, LogType type) { if (logMessageReceived != null) logMessageReceived(text, stack, type); }
		public static bool isQuitting { get; private set; }
		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
		public static void Quit() { if (isQuitting) return; isQuitting = true; EngineLoop.Quit(); }
	}

	public static class Screen
	{
		/// <summary>
		/// A fixed list of three modes, not the display's own modes as in Unity.
		/// </summary>
		public static Resolution[] resolutions { get; } = {
			new Resolution { width = 1280, height = 720 }, new Resolution { width = 1600, height = 900 }, new Resolution { width = 1920, height = 1080 } };
		public static int width { get; private set; } = 1920;
		public static int height { get; private set; } = 1080;
		public static bool fullScreen { get; set; } = true;
		public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; fullScreen = fullscreen; }
	}

	public static class Resources
	{
		public static string root = Environment.GetEnvironmentVariable("UNITY_RESOURCES") ?? Path.Combine(AppContext.BaseDirectory, "Resources");
		static Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		internal static string[] ReadSetting(string name)
		{
			string file = Path.Combine(root, "Settings", name + ".txt");
			return File.Exists(file) ? File.ReadAllLines(file) : new string[0];
		}

		// A text file under Resources/ loads as a TextAsset; any other asset is art, so a blank placeholder of the asked type.
		public static Object Load(string path, Type systemTypeInstance)
		{
			Object asset;
			if (loaded.TryGetValue(path + ":" + systemTypeInstance.Name, out asset)) return asset;
			string file = new[] { ".txt", ".csv" }.Select(e => Path.Combine(root, path + e)).FirstOrDefault(File.Exists);
			string name = Path.GetFileName(path);
			// A path with no .txt or .csv file still yields a fresh GameObject or new instance of
			// the asked type here, whereas Unity's Resources.Load returns null when nothing exists
			// at the path.
			if (file != null && systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) asset = new TextAsset(File.ReadAllText(file)) { name = name };
			else if (systemTypeInstance == typeof(GameObject)) asset = EngineLoop.CreateAsset(name);
			else if (typeof(Object).IsAssignableFrom(systemTypeInstance) && !systemTypeInstance.IsAbstract && !typeof(Component).IsAssignableFrom(systemTypeInstance))
				asset = (Object)Activator.CreateInstance(systemTypeInstance);
			if (asset != null) { asset.name = name; loaded[path + ":" + systemTypeInstance.Name] = asset; }
			return asset;
		}
		/// <summary>
		/// Unloads nothing and returns an operation that is already done, whereas Unity frees
		/// unreferenced assets.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}

	public class TextAsset : Object
	{
		public string text { get; private set; }
		public TextAsset(string text) { this.text = text; }
	}

	public static class PlayerPrefs
	{
		public static string path = Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS") ?? Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
		static Dictionary<string, object> prefs;
		static string loadedPath;

		static Dictionary<string, object> Prefs()
		{
			if (prefs != null && loadedPath == path) return prefs;
			prefs = new Dictionary<string, object>(); loadedPath = path;
			if (File.Exists(path))
				foreach (string line in File.ReadAllLines(path))
				{
					string[] p = line.Split('\t');
					if (p.Length < 3) continue;
					string v = Unescape(p[2]);
					prefs[Unescape(p[1])] = p[0] == "i" ? (object)int.Parse(v) : p[0] == "f" ? (object)float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : v;
				}
			return prefs;
		}
		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s)
		{
			var b = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
				if (s[i] == '\\' && i + 1 < s.Length) { char c = s[++i]; b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c); }
				else b.Append(s[i]);
			return b.ToString();
		}
		static void Save()
		{
			var lines = prefs.Select(p => (p.Value is int ? "i" : p.Value is float ? "f" : "s") + "\t" + Escape(p.Key) + "\t"
				+ Escape(p.Value is float ? ((float)p.Value).ToString("R", System.Globalization.CultureInfo.InvariantCulture) : p.Value.ToString()));
			string dir = Path.GetDirectoryName(Path.GetFullPath(path));
			Directory.CreateDirectory(dir);
			File.WriteAllLines(path, lines);
		}
		static void Set(string key, object value) { Prefs()[key] = value; Save(); }

		public static bool HasKey(string key) { return Prefs().ContainsKey(key); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { object v; return Prefs().TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { object v; return Prefs().TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { object v; return Prefs().TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static void DeleteKey(string key) { if (Prefs().Remove(key)) Save(); }
		public static void DeleteAll() { Prefs().Clear(); Save(); }
		/// <summary>
		/// Writes nothing, because every Set, DeleteKey and DeleteAll has already rewritten the
		/// file; in Unity, Save is what writes the preferences to disk.
		/// </summary>
		public static void Save(bool unused = false) { }
	}

	public struct LayerMask
	{
		static string[] layers;
		static string[] Layers() { return layers ?? (layers = Resources.ReadSetting("Layers")); }
		public static int NameToLayer(string layerName) { return Array.IndexOf(Layers(), layerName); }
		public static string LayerToName(int layer) { return layer >= 0 && layer < Layers().Length ? Layers()[layer] : ""; }
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) { hitInfo = new RaycastHit(); return false; }
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask) { return new RaycastHit[0]; }
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) { return new Collider[0]; }
	}

	public static class RenderSettings
	{
		public static float fogStartDistance { get; set; }
		public static float fogEndDistance { get; set; }
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class Coroutine : YieldInstruction { internal bool done; }
	public class AsyncOperation : YieldInstruction { public bool isDone { get { return true; } } }

	public enum KeyCode { None = 0, Escape = 27, Space = 32, Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9 }
	public enum Space { World = 0, Self = 1 }
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
}
