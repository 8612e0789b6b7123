using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Save protection in its plain form: saves and prefs are kept as plain JSON.
/// </summary>
public static class Encryption
{
	/// <summary>
	/// True when the text is plain JSON (an object or an array).
	/// </summary>
	public static bool IsDecrypted(string text)
	{
		if (text == null)
		{
			return false;
		}
		string trimmed = text.TrimStart();
		return trimmed.StartsWith("{") || trimmed.StartsWith("[");
	}

	/// <summary>
	/// Null or empty text gives null; plain JSON is returned as it is; anything else is not a save
	/// this game can read and throws FormatException.
	/// </summary>
	public static string AutoDecryptJson(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return null;
		}
		if (IsDecrypted(text))
		{
			return text;
		}
		throw new FormatException("Not a plain JSON text");
	}

	/// <summary>
	/// SHA-1 of the UTF-8 bytes as 40 lower-case hex digits; the same text always gives the same hash.
	/// </summary>
	public static string HashString(string text)
	{
		byte[] hash;
		using (SHA1 sha1 = SHA1.Create())
		{
			hash = sha1.ComputeHash(Encoding.UTF8.GetBytes(text ?? string.Empty));
		}
		StringBuilder sb = new StringBuilder(hash.Length * 2);
		foreach (byte b in hash)
		{
			sb.Append(b.ToString("x2"));
		}
		return sb.ToString();
	}
}
