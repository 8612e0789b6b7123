// The host: does what Unity does for this game and nothing of the game's own rules. It reads its
// settings, builds the scenes (SceneBuilder), runs the frame loop and turns typed commands into
// input, printing the game's log as it goes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Drives the game from text commands. Main parses settings, Configure wires them into the game's
/// static setup, and Run turns each command into input followed by a frame.
/// </summary>
public class HostProgram
{
	/// <summary>
	/// Each Step advances game time by 0.02 s, i.e. 50 frames per second of game time.
	/// </summary>
	public const float FrameTime = 0.02f;

	/// <summary>
	/// The arguments are read in pairs, e.g. "--scene Game --script run.txt". A trailing unpaired
	/// argument is ignored, and a repeated key keeps its last value.
	/// </summary>
	public static void Main(string[] args)
	{
		string scene = "Loader";
		string script = null;
		Dictionary<string, string> settings = new Dictionary<string, string>();
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			settings[args[i].TrimStart('-')] = args[i + 1];
		}
		if (settings.ContainsKey("scene")) scene = settings["scene"];
		if (settings.ContainsKey("script")) script = settings["script"];
		// Enum.Parse throws on a partner name it does not know. This happens before the command
		// loop's try, so the run stops.
		if (settings.ContainsKey("partner") && (PartnerKind)Enum.Parse(typeof(PartnerKind), settings["partner"]) == PartnerKind.Cheats)
		{
			Console.WriteLine("Cheats is the game's test service and is chosen only by tests; choose another partner.");
			return;
		}
		// Plain log messages print as they are; others are prefixed with their type, e.g. "Error:
		// ...".
		Debug.handler = delegate(LogType type, string message)
		{
			Console.WriteLine(type == LogType.Log ? message : type + ": " + message);
		};
		// This must come before LoadScene, because Configure installs the scene builder and the
		// ProjectConfig resource that loading uses.
		Configure(settings);
		Engine.LoadScene(scene);
		TextReader input = script != null ? (TextReader)new StreamReader(script) : Console.In;
		string line;
		// The loop ends on a quit request, at the end of input, or when Run returns false, i.e. on
		// "quit".
		while (!Engine.quitRequested && (line = input.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			Console.WriteLine("> " + line);
			try
			{
				if (!Run(line)) break;
			}
			catch (Exception e)
			{
				// A missing word in a command usually shows up as an out-of-range index into its
				// words, such as "press Name" without true or false.
				Console.WriteLine("cannot run \"" + line + "\": " + (e is IndexOutOfRangeException ? "a word is missing" : e.Message));
			}
		}
		Engine.Quit();
		PlayerPrefs.Save();
	}

	/// Applies the host's settings; the same call serves the tests.
	public static void Configure(Dictionary<string, string> settings)
	{
		string value;
		PlayerPrefs.path = settings.TryGetValue("prefs", out value) ? value : "PlayerPrefs.json";
		if (settings.TryGetValue("device", out value)) SystemInfo.deviceUniqueIdentifier = value;
		// The lobby address is the server setting followed by "/adlobby", the lobby version and
		// "/rest/". The statistics address then appends "statistics" to it.
		ServerSetup.LobbyServerAddress = (settings.TryGetValue("server", out value) ? value : "http://127.0.0.1:8123") + "/adlobby" + ServerSetup.LobbyVersion + "/rest/";
		StatisticsSetup.PhpUrl = ServerSetup.LobbyServerAddress + "statistics";
		PartnerSetup.SetPartner(settings.TryGetValue("partner", out value) ? (PartnerKind)Enum.Parse(typeof(PartnerKind), value) : PartnerKind.Nopay);
		// The Facebook user: --fb-user ID, --fb-name NAME, --fb-locale LOC, --fb-friends id:name,id:name
		if (settings.TryGetValue("fb-user", out value)) FB.testUserId = value;
		if (settings.TryGetValue("fb-name", out value)) FB.testUserName = value;
		if (settings.TryGetValue("fb-locale", out value)) FB.testLocale = value;
		if (settings.TryGetValue("fb-friends", out value))
		{
			// Each friend is "id:name". Only the first two colon-separated parts are used, and an
			// entry without a colon throws.
			foreach (string friend in value.Split(',')) FB.testFriends.Add(new KeyValuePair<string, string>(friend.Split(':')[0], friend.Split(':')[1]));
		}
		// The web page's arguments: --web-args uid=ID,data=TEXT
		if (settings.TryGetValue("web-args", out value))
		{
			// The key is the text before the first '=' and the value everything after it, so
			// "data=a=b" stores "a=b". A pair without '=' stores the whole pair under itself.
			foreach (string pair in value.Split(',')) Utils.webArguments[pair.Split('=')[0]] = pair.Substring(pair.IndexOf('=') + 1);
		}
		Engine.sceneBuilder = SceneBuilder.Build;
		SceneBuilder.RegisterPrefabs();
	}

	/// Runs one command; false ends the run.
	public static bool Run(string line)
	{
		// The command is the first word. rest is the remainder, trimmed, and words is rest split
		// on spaces with empty entries dropped.
		string[] parts = line.Split(new char[] { ' ' }, 2);
		string command = parts[0];
		string rest = parts.Length > 1 ? parts[1].Trim() : "";
		string[] words = rest.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		switch (command)
		{
		// wait, dump, unknown commands and refused sends return at once, without the single frame
		// stepped at the end.
		case "wait":
			Wait(float.Parse(rest, CultureInfo.InvariantCulture));
			return true;
		case "click":
			if (IsDisabled(rest)) Console.WriteLine(rest + " is disabled");
			else Send(rest, "OnClick", null);
			break;
		case "press":
			Send(words[0], "OnPress", bool.Parse(words[1]));
			break;
		case "key":
			List<KeyCode> keys = new List<KeyCode>();
			// The keys are queued and one frame is stepped here; the break then steps a second
			// frame.
			foreach (string k in words) keys.Add((KeyCode)Enum.Parse(typeof(KeyCode), k));
			Input.QueueKeys(keys.ToArray());
			Engine.Step(FrameTime);
			break;
		case "slide":
			Slide(words[0], float.Parse(words[1], CultureInfo.InvariantCulture));
			break;
		case "mouse":
		case "tap":
			// A world point, turned into screen pixels through the scene's camera.
			if (Camera.main == null) throw new InvalidOperationException("there is no camera in this scene");
			// mouse only moves the pointer. tap also queues a tap and, like key, steps two frames
			// in all.
			Input.mousePosition = Camera.main.WorldToScreenPoint(new Vector3(float.Parse(words[0], CultureInfo.InvariantCulture), float.Parse(words[1], CultureInfo.InvariantCulture), 0));
			if (command == "tap")
			{
				Input.QueueTap();
				Engine.Step(FrameTime);
			}
			break;
		case "gui":
			// "#3" clicks the control at index 3; any other text clicks the control showing that
			// text.
			if (rest.StartsWith("#")) GUI.ClickControl(int.Parse(rest.Substring(1)));
			else if (!GUI.ClickText(rest)) Console.WriteLine("no such control: " + rest);
			break;
		case "type":
			// The longest label that names a text field wins, so labels may hold spaces.
			int split = rest.Length;
			while (split > 0 && !GUI.TypeText(rest.Substring(0, split), split < rest.Length ? rest.Substring(split + 1) : ""))
			{
				split = rest.LastIndexOf(' ', split - 1);
			}
			if (split <= 0)
			{
				Console.WriteLine("no text field after: " + rest);
			}
			break;
		case "send":
			// The third part keeps its spaces and is passed as one string argument. Without a
			// method word, sendParts[1] throws.
			string[] sendParts = rest.Split(new char[] { ' ' }, 3);
			if (sendParts[1] == "OnPurchase")
			{
				Console.WriteLine("not delivered: the store's purchase answers (OnPurchase) stay unpaid here");
				return true;
			}
			Send(sendParts[0], sendParts[1], sendParts.Length > 2 ? sendParts[2] : null);
			break;
		case "scene":
			Engine.LoadScene(rest);
			break;
		case "dump":
			Console.Write(Dump(rest));
			return true;
		case "quit":
			return false;
		default:
			Console.WriteLine("unknown command: " + command);
			return true;
		}
		Engine.Step(FrameTime);
		return true;
	}

	/// Runs frames for that much game time (or that much real time while the game's time stands).
	public static void Wait(float seconds)
	{
		float end = Time.time + seconds;
		int frames = 0;
		int maxFrames = (int)Math.Ceiling(seconds / FrameTime) * 20 + 1;
		while (frames < maxFrames && !Engine.quitRequested)
		{
			if (Time.timeScale <= 0 && frames >= seconds / FrameTime) break;
			if (Time.timeScale > 0 && Time.time >= end) break;
			// While the game waits for the network, frames take their real time, as in Unity.
			if (HTTP.Request.inFlight > 0) System.Threading.Thread.Sleep((int)(FrameTime * 1000));
			Engine.Step(FrameTime);
			frames++;
		}
	}

	/// <summary>
	/// This returns the first active match in SceneObjects order. Inactive objects, and those under
	/// an inactive parent, are never found.
	/// </summary>
	public static GameObject Find(string name)
	{
		foreach (GameObject go in Engine.SceneObjects())
		{
			if (go.name == name && go.activeInHierarchy) return go;
		}
		return null;
	}

	static void Send(string name, string method, object arg)
	{
		GameObject go = Find(name);
		if (go == null)
		{
			Console.WriteLine("no active object named " + name);
			return;
		}
		// With DontRequireReceiver, an object with no matching method takes the message silently.
		go.SendMessage(method, arg, SendMessageOptions.DontRequireReceiver);
	}

	static void Slide(string name, float value)
	{
		GameObject go = Find(name);
		UIProgressBar bar = go != null ? go.GetComponent<UIProgressBar>() : null;
		if (bar == null)
		{
			Console.WriteLine("no scroll bar or slider named " + name);
			return;
		}
		bar.value = value;
	}

	/// No pointer reaches an object whose collider or UIButton is off.
	static bool IsDisabled(string name)
	{
		GameObject go = Find(name);
		if (go == null) return false;
		Collider2D collider2d = go.GetComponent<Collider2D>();
		UIButton button = go.GetComponent<UIButton>();
		// The object is disabled if it has a collider that is off, or a UIButton that is off or
		// whose isEnabled is false.
		return (collider2d != null && !collider2d.enabled) || (button != null && !(button.enabled && button.isEnabled));
	}

	/// The active objects (or one of them, with its children) and the state of their components.
	public static string Dump(string name)
	{
		StringBuilder text = new StringBuilder();
		foreach (GameObject go in Engine.SceneObjects())
		{
			bool root = go.transform.parent == null;
			if (name.Length == 0 ? root : go.name == name) DumpObject(go, 0, text);
		}
		if (name.Length == 0 && GUI.LastPass.Count > 0) text.Append(GUI.Describe());
		return text.ToString();
	}

	static void DumpObject(GameObject go, int depth, StringBuilder text)
	{
		if (!go.activeInHierarchy) return;
		Vector3 p = go.transform.position;
		text.Append(new string(' ', depth * 2)).Append(go.name).Append(string.Format(CultureInfo.InvariantCulture, " ({0:0.##}, {1:0.##})", p.x, p.y));
		float angle = go.transform.eulerAngles.z;
		// eulerAngles.z is in 0..360. It is moved to -180..180, so 330 prints as "turned -30", and
		// angles within 0.01 of zero are left out.
		if (angle > 180) angle -= 360;
		if (Mathf.Abs(angle) > 0.01f) text.Append(string.Format(CultureInfo.InvariantCulture, " turned {0:0.#}", angle));
		foreach (Component c in go.GetComponents<Component>())
		{
			string state = Describe(c);
			if (state != null) text.Append(" [").Append(state).Append("]");
		}
		text.Append('\n');
		// Children are indented two more spaces per level. An inactive child is skipped with its
		// whole subtree.
		foreach (Transform child in go.transform) DumpObject(child.gameObject, depth + 1, text);
	}

	static string Describe(Component c)
	{
		// The specific checks come before the Behaviour fallback. A component that matches none
		// prints as its type name, with " disabled" when it is an off Behaviour.
		if (c is Transform) return null;
		if (c is UILabel) return "label \"" + ((UILabel)c).text + "\"";
		if (c is UISprite) return "sprite " + ((UISprite)c).spriteName;
		if (c is TextMesh) return "text \"" + ((TextMesh)c).text + "\"";
		if (c is UIProgressBar) return c.GetType().Name + " " + ((UIProgressBar)c).value.ToString("0.##", CultureInfo.InvariantCulture);
		SpriteRenderer sr = c as SpriteRenderer;
		// The colour is printed only when it differs from white, and " hidden" only when the
		// renderer is off.
		if (sr != null) return "sprite " + (sr.sprite != null ? sr.sprite.name : "none") + (sr.enabled ? "" : " hidden") + (sr.color != Color.white ? " " + sr.color : "");
		ParticleSystem ps = c as ParticleSystem;
		if (ps != null) return "particles " + ps.emitted;
		Animator animator = c as Animator;
		if (animator != null) return "animator " + animator.lastTrigger;
		PlanarReflection reflection = c as PlanarReflection;
		if (reflection != null) return "PlanarReflection of " + Named(reflection.lastTile) + " for " + Named(reflection.lastCamera);
		WaterBase water = c as WaterBase;
		if (water != null) return "WaterBase of " + Named(water.lastTile) + " for " + Named(water.lastCamera);
		MaterialAnimation animation = c as MaterialAnimation;
		if (animation != null) return "MaterialAnimation " + animation.properyName + " " + animation.material.GetVector(animation.properyName);
		Behaviour b = c as Behaviour;
		return c.GetType().Name + (b != null && !b.enabled ? " disabled" : "");
	}

	static string Named(Component c)
	{
		return c != null ? c.name : "none";
	}
}
