using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// Small static helpers used all over the game: input, time scale, text, URLs and the platform.
/// </summary>
public static class Utils
{
	/// <summary>
	/// The web page's arguments (e.g. "uid", "data"). The host fills it from its settings before the
	/// game starts; outside a web page it stays empty.
	/// </summary>
	public static Dictionary<string, string> webArguments = new Dictionary<string, string>();

	public static readonly DateTime UnixStartTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	/// <summary>
	/// Null when the page did not pass that argument.
	/// </summary>
	public static string GetWebArgument(string name)
	{
		string value;
		if (webArguments != null && webArguments.TryGetValue(name, out value))
		{
			return value;
		}
		return null;
	}

	public static bool GetKeyDown(KeyCode key)
	{
		return Input.GetKeyDown(key);
	}

	/// <summary>
	/// The key went down this frame with exactly these modifiers held: true needs the modifier held
	/// (left or right), false needs it released.
	/// </summary>
	public static bool GetKeyDown(KeyCode key, bool shift, bool ctrl, bool alt)
	{
		if (!Input.GetKeyDown(key))
		{
			return false;
		}
		bool shiftHeld = Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);
		bool ctrlHeld = Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl);
		bool altHeld = Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt);
		return shiftHeld == shift && ctrlHeld == ctrl && altHeld == alt;
	}

	public static void SetTimeScale(float timeScale)
	{
		Time.timeScale = timeScale;
	}

	public static bool IsPaused()
	{
		return Time.timeScale == 0f;
	}

	public static void SetFullscreen(bool fullscreen)
	{
		Screen.fullScreen = fullscreen;
	}

	public static void OpenURL(string url)
	{
		Application.OpenURL(url);
	}

	/// <summary>
	/// Opens the page in the browser. The size (and popup) is what a web page's window.open would
	/// get; a standalone build cannot size the browser, so it only opens the URL.
	/// </summary>
	public static void OpenUrl(string url, int width, int height, bool popup = false)
	{
		Debug.Log("Open url " + url + " (" + width + "x" + height + (popup ? ", popup" : string.Empty) + ")");
		Application.OpenURL(url);
	}

	public static BuildTargetGroupDaldeRio GetPlatform()
	{
		switch (Application.platform)
		{
		case RuntimePlatform.OSXEditor:
		case RuntimePlatform.OSXPlayer:
		case RuntimePlatform.WindowsEditor:
		case RuntimePlatform.WindowsPlayer:
		case RuntimePlatform.LinuxPlayer:
			return BuildTargetGroupDaldeRio.Standalone;
		case RuntimePlatform.WebGLPlayer:
			return BuildTargetGroupDaldeRio.WebPlayer;
		case RuntimePlatform.IPhonePlayer:
			return BuildTargetGroupDaldeRio.iPhone;
		case RuntimePlatform.Android:
			return BuildTargetGroupDaldeRio.Android;
		default:
			return BuildTargetGroupDaldeRio.Unknown;
		}
	}

	public static string GetDeviceName()
	{
		string name = SystemInfo.deviceName;
		if (string.IsNullOrEmpty(name))
		{
			name = SystemInfo.deviceModel;
		}
		return name;
	}

	/// <summary>
	/// Appends the text and a ';'. A ';' inside the text becomes ',' so the fields still split apart.
	/// </summary>
	public static void AppendSemicolon(StringBuilder sb, string text)
	{
		if (text != null)
		{
			sb.Append(text.Replace(';', ','));
		}
		sb.Append(';');
	}

	/// <summary>
	/// The text repeated count times, e.g. ("*", 3) gives "***".
	/// </summary>
	public static string Multiply(string text, int count)
	{
		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < count; i++)
		{
			sb.Append(text);
		}
		return sb.ToString();
	}

	public static string LimitLength(string text, int maxLength)
	{
		if (text != null && text.Length > maxLength)
		{
			return text.Substring(0, maxLength);
		}
		return text;
	}

	/// <summary>
	/// Null (or out of range) gives default(T), logged as an error when assert is set.
	/// </summary>
	public static T GetArrayElement<T>(T[] array, int index, bool assert)
	{
		if (array != null && index >= 0 && index < array.Length)
		{
			return array[index];
		}
		if (assert)
		{
			Debug.LogError("Array element " + index + " is out of range (" + (array == null ? "null array" : "length " + array.Length) + ")");
		}
		return default(T);
	}

	/// <summary>
	/// Every character above 127 becomes \uXXXX (four lower-case hex digits). Null gives "".
	/// </summary>
	public static string EncodeNonAsciiCharacters(string value)
	{
		if (value == null)
		{
			return string.Empty;
		}
		StringBuilder sb = new StringBuilder(value.Length);
		foreach (char c in value)
		{
			if (c > 127)
			{
				sb.Append("\\u");
				sb.Append(((int)c).ToString("x4"));
			}
			else
			{
				sb.Append(c);
			}
		}
		return sb.ToString();
	}

	/// <summary>
	/// Turns each \uXXXX back into its character; other text is kept. Null (a missing field) gives "".
	/// </summary>
	public static string DecodeEncodedNonAsciiCharacters(string value)
	{
		if (value == null)
		{
			return string.Empty;
		}
		StringBuilder sb = new StringBuilder(value.Length);
		int i = 0;
		while (i < value.Length)
		{
			int code;
			if (value[i] == '\\' && i + 6 <= value.Length && value[i + 1] == 'u'
			    && int.TryParse(value.Substring(i + 2, 4), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out code))
			{
				sb.Append((char)code);
				i += 6;
			}
			else
			{
				sb.Append(value[i]);
				i++;
			}
		}
		return sb.ToString();
	}

	public static string GetString(byte[] bytes)
	{
		return Encoding.UTF8.GetString(bytes);
	}

	public static byte[] UTF8GetBytes(string text)
	{
		return Encoding.UTF8.GetBytes(text);
	}

	public static string ToBase64String(byte[] bytes)
	{
		return Convert.ToBase64String(bytes);
	}
}
