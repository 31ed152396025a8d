// Stand-in for Unity's runtime services: Time, Debug, Application, Screen, Input, PlayerPrefs,
// Resources, JsonUtility and the Android bridge; the device values are plain settable statics.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static int frameCount { get; private set; }

		internal static void Advance(float seconds)
		{
			frameCount++;
			unscaledTime += seconds;
			deltaTime = seconds;
			// There is no timeScale here: time grows by the full step, so it always equals
			// unscaledTime, whereas Unity scales time and deltaTime by Time.timeScale.
			time += deltaTime;
		}
		internal static void Reset() { time = deltaTime = unscaledTime = 0; frameCount = 0; }
	}

	public enum LogType { Error, Assert, Warning, Log, Exception }

	public class Logger { public bool logEnabled = true; }

	public static class Debug
	{
		public static readonly Logger unityLogger = new Logger();
		public static void Log(object message) { Write(LogType.Log, message); }
		public static void LogWarning(object message) { Write(LogType.Warning, message); }
		public static void LogError(object message) { Write(LogType.Error, message); }
		public static void LogException(Exception e) { Write(LogType.Exception, e); }
		static void Write(LogType type, object message)
		{
			var text = message == null ? "Null" : message.ToString();
			if (unityLogger.logEnabled) Console.Error.WriteLine(type == LogType.Log ? text : type + ": " + text);
			Application.OnLog(text, message is Exception ? ((Exception)message).StackTrace : "", type);
		}
	}

	public enum RuntimePlatform { OSXPlayer = 1, IPhonePlayer = 8, Android = 11 }
	public enum SystemLanguage { English = 10, Japanese = 22 }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		internal static void OnLog(string text, string stack, LogType type) { var h = logMessageReceived; if (h != null) h(text, stack, type); }

		public static string identifier = "com.example.klondike";
		public static string version = "1.0.0";
		public static bool isEditor = false;
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		public static string persistentDataPath = Path.Combine(Path.GetTempPath(), "klondike-persistent");
		public static string streamingAssetsPath = "jar:file:///android_asset";
		internal static readonly List<string> sceneNames = new List<string>();

		public static string loadedLevelName { get; internal set; }
		public static int loadedLevel { get { return sceneNames.IndexOf(loadedLevelName); } }
		public static void LoadLevel(string name) { Engine.LoadScene(name); }
		/// <summary>
		/// The address is only logged in this stub; Unity hands it to the system to open.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
		public static void Quit() { Debug.Log("Application.Quit"); Engine.Quit(); }
	}

	public static class Screen
	{
		public static int width = 1080;
		public static int height = 1920;
	}

	public enum KeyCode { Backspace = 8, Escape = 27, A = 97, C = 99, R = 114, U = 117, Home = 278, Menu = 319 }

	public static class Input
	{
		public static Vector3 mousePosition { get { return Engine.mousePosition; } }
		public static bool GetKeyDown(KeyCode key) { return Engine.keysDown.Contains(key); }
	}

	/// <summary>In memory, for the life of the process.</summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		public static void SetInt(string key, int value) { values[key] = value; }
		public static int GetInt(string key, int defaultValue = 0) { object v; return values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static void SetString(string key, string value) { values[key] = value; }
		/// <summary>A null default comes back as an empty string, as from Unity's native store.</summary>
		public static string GetString(string key, string defaultValue = "") { object v; return values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue ?? ""; }
		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void DeleteKey(string key) { values.Remove(key); }
		public static void DeleteAll() { values.Clear(); }
		public static void Save() { }
	}

	public static class Resources
	{
		/// <summary>Returns what the host registered for the path (Engine.RegisterResource), else null.</summary>
		public static T Load<T>(string path) where T : Object { return Engine.LoadResource(path) as T; }
	}

	public static class JsonUtility
	{
		/// <summary>
		/// With IncludeFields, System.Text.Json writes public fields and public properties and
		/// skips private [SerializeField] fields, while Unity's JsonUtility writes public and
		/// [SerializeField] fields and never properties.
		/// </summary>
		static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
		public static string ToJson(object obj) { return obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), options); }
		public static T FromJson<T>(string json) { return string.IsNullOrEmpty(json) ? default(T) : JsonSerializer.Deserialize<T>(json, options); }
	}

	/// <summary>The Android bridge: the player's activity answers its package name.</summary>
	public class AndroidJavaObject
	{
		public T Call<T>(string methodName)
		{
			if (methodName == "getPackageName") return (T)(object)Application.identifier;
			throw new ArgumentException("No Java method " + methodName);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		readonly string className;
		public AndroidJavaClass(string className) { this.className = className; }
		public T GetStatic<T>(string fieldName) where T : AndroidJavaObject
		{
			if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity") return (T)new AndroidJavaObject();
			throw new ArgumentException("No Java field " + className + "." + fieldName);
		}
	}
}
