// Stand-in for the Unity engine: time, input, the application, resources, player prefs, the log,
// the device and the screen.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	/// <summary>
	/// Time is advanced only by its internal Advance, so it stands still unless the host calls that
	/// each frame; in Unity the engine advances it every frame.
	/// </summary>
	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }
		public static float timeScale = 1f;

		internal static void Advance(float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt;
			realtimeSinceStartup += dt;
			deltaTime = dt * timeScale;
			time += deltaTime;
		}
	}

	public enum KeyCode
	{
		KeypadPlus, KeypadMinus, F2, F4, F5, F6, F11,
		LeftShift, RightShift, LeftControl, RightControl, LeftAlt, RightAlt, Mouse0
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
		static readonly List<KeyCode> queued = new List<KeyCode>();
		static readonly List<KeyCode> releaseNext = new List<KeyCode>();
		static int tapState;

		/// The pointer, in screen pixels.
		public static Vector3 mousePosition;

		/// The keys go down together on the next frame and up on the one after.
		public static void QueueKeys(params KeyCode[] keys) { queued.AddRange(keys); }

		/// Presses the button at the pointer on the next frame and releases it on the one after.
		public static void QueueTap() { tapState = 1; }

		internal static void BeginFrame()
		{
			down.Clear();
			up.Clear();
			foreach (KeyCode k in releaseNext)
			{
				held.Remove(k);
				up.Add(k);
			}
			releaseNext.Clear();
			foreach (KeyCode k in queued)
			{
				held.Add(k);
				down.Add(k);
				releaseNext.Add(k);
			}
			queued.Clear();
			if (tapState == 1)
			{
				tapState = 2;
				held.Add(KeyCode.Mouse0);
				down.Add(KeyCode.Mouse0);
				Collider2D hit = Physics2D.OverlapPoint(Camera.main.ScreenToWorldPoint(mousePosition));
				if (hit != null) hit.gameObject.SendMessage("OnMouseDown", null, SendMessageOptions.DontRequireReceiver);
			}
			else if (tapState == 2)
			{
				tapState = 0;
				held.Remove(KeyCode.Mouse0);
				up.Add(KeyCode.Mouse0);
			}
		}

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		/// <summary>
		/// Only button 0 is tracked here, so any other button reads as up; Unity also reports
		/// buttons 1 and 2.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && held.Contains(KeyCode.Mouse0); }
		public static bool GetMouseButtonDown(int button) { return button == 0 && down.Contains(KeyCode.Mouse0); }
	}

	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, WebGLPlayer }

	public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		/// <summary>
		/// This is a fixed value whatever machine runs it; Unity reports the platform actually
		/// running.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		/// The game's data, shipped beside the build as Resources/.
		public static string dataPath { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static string lastOpenedUrl;
		public static string loadedLevelName { get { return Engine.loadedLevelName; } }

		/// Unity loads the level at the end of the frame.
		public static void LoadLevel(string name) { Engine.RequestLevel(name); }

		/// <summary>
		/// This only records and logs the URL; Unity opens it in the system browser.
		/// </summary>
		public static void OpenURL(string url)
		{
			lastOpenedUrl = url;
			Debug.Log("OpenURL: " + url);
		}

		/// <summary>
		/// This only logs and sets Engine.quitRequested; in a built player Unity closes the
		/// application.
		/// </summary>
		public static void Quit()
		{
			Debug.Log("Application.Quit");
			Engine.quitRequested = true;
		}
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();

		/// The host registers the prefabs that the game loads by path.
		public static void Register(string path, Object asset) { registered[path] = asset; }

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static Object Load(string path, Type type)
		{
			Object asset;
			if (registered.TryGetValue(path, out asset))
			{
				GameObject go = asset as GameObject;
				if (go != null && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
				return asset;
			}
			if (type != typeof(Object) && type != typeof(TextAsset)) return null;
			string folder = Path.Combine(AppContext.BaseDirectory, "Resources");
			foreach (string ext in new string[] { ".json", ".txt", ".bytes", "" })
			{
				string file = Path.Combine(folder, path + ext);
				if (File.Exists(file))
				{
					TextAsset text = new TextAsset(File.ReadAllBytes(file));
					text.name = Path.GetFileName(path);
					return text;
				}
			}
			return null;
		}
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string file;

		/// The file the prefs live in; set by the host before the game starts. Null keeps them in memory.
		public static string path
		{
			get { return file; }
			set
			{
				file = value;
				values = null;
			}
		}

		static Dictionary<string, string> Values()
		{
			if (values == null)
			{
				values = new Dictionary<string, string>();
				if (file != null && File.Exists(file))
				{
					Boomlagoon.JSON.JsonObject json = Boomlagoon.JSON.JsonObject.Parse(File.ReadAllText(file));
					if (json != null)
					{
						foreach (KeyValuePair<string, Boomlagoon.JSON.JSONValue> pair in json)
						{
							values[pair.Key] = pair.Value.Str;
						}
					}
				}
			}
			return values;
		}

		public static bool HasKey(string key) { return Values().ContainsKey(key); }
		public static string GetString(string key) { return GetString(key, ""); }

		public static string GetString(string key, string defaultValue)
		{
			string value;
			return Values().TryGetValue(key, out value) ? value : defaultValue;
		}

		public static int GetInt(string key) { return GetInt(key, 0); }

		public static int GetInt(string key, int defaultValue)
		{
			int result;
			// Ints are kept as text, so a value stored with SetString that parses as a number also
			// reads back here; Unity keeps ints and strings apart and gives the default.
			return int.TryParse(GetString(key, null), out result) ? result : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			Values()[key] = value;
			// Every change rewrites the whole file; Unity keeps changes in memory until Save or
			// quit.
			Save();
		}

		public static void SetInt(string key, int value) { SetString(key, value.ToString()); }

		public static void DeleteKey(string key)
		{
			Values().Remove(key);
			Save();
		}

		public static void Save()
		{
			if (file == null) return;
			Boomlagoon.JSON.JsonObject json = new Boomlagoon.JSON.JsonObject();
			foreach (KeyValuePair<string, string> pair in Values()) json.Add(pair.Key, pair.Value);
			File.WriteAllText(file, json.ToString());
		}
	}

	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Debug
	{
		/// Where the log goes; the host prints it, a test may collect it.
		public static Action<LogType, string> handler = delegate(LogType type, string message)
		{
			Console.WriteLine(type == LogType.Log ? message : type + ": " + message);
		};

		static void Write(LogType type, object message)
		{
			if (handler != null) handler(type, message == null ? "Null" : message.ToString());
		}

		public static void Log(object message) { Write(LogType.Log, message); }
		/// <summary>
		/// The context is ignored; Unity uses it to link the message to that object in the Editor.
		/// </summary>
		public static void Log(object message, Object context) { Write(LogType.Log, message); }
		public static void LogWarning(object message) { Write(LogType.Warning, message); }
		public static void LogError(object message) { Write(LogType.Error, message); }
		public static void LogException(Exception e) { Write(LogType.Exception, e); }
	}

	public static class SystemInfo
	{
		/// The host sets it from its --device setting.
		public static string deviceUniqueIdentifier = Environment.MachineName;
		public static string deviceName { get { return Environment.MachineName; } }
		public static string deviceModel { get { return "PC"; } }
	}

	public static class Screen
	{
		public static int width = 1024;
		public static int height = 768;
		public static bool fullScreen;
	}

	public class WWW
	{
		public static string EscapeURL(string s) { return System.Net.WebUtility.UrlEncode(s); }
	}
}
