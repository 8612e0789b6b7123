/*
 * Reads and writes objects in PlayerPrefs. ReadPrefs finds a stored string, passes it through
 * Encryption.AutoDecryptJson and then through the caller's decoder. SaveToPrefs stores an object's
 * Serialize output under a key built by GetPrefsKeyFor.
 */
using System;
using UnityEngine;
using Boomlagoon.JSON;

public static class IntegrationUtils {
	/// <summary>
	/// Tries the key with the suffix first, then the bare key. A bad format or a decoder failure
	/// gives decoder(string.Empty) instead of throwing. allowNulls turns a missing or undecryptable
	/// value into null.
	/// </summary>
	public static T ReadPrefs<T>(string key, Func<string, T> decoder, string forceAuthPrefix = null, bool allowNulls = false) 
		where T:class {
		string text;
		try {
            var prefsKey = GetPrefsKeyFor(key, forceAuthPrefix);
            string stringVal = PlayerPrefs.GetString(prefsKey);
            if (string.IsNullOrEmpty(stringVal)) {
                stringVal = PlayerPrefs.GetString(key, null);
            }
            if (string.IsNullOrEmpty(stringVal) && allowNulls) {
                return null;
            }
            text = Encryption.AutoDecryptJson(stringVal);
            if (text == null) {
                if (allowNulls) {
                    return null;
                }
                return decoder(string.Empty);
            }
		} catch (FormatException ex) {
			Debug.LogError("Wrong Prefs format " + ex);
            return decoder(string.Empty);
        }		
		try { 
			return decoder(text);
		} catch (Exception e) {
            Debug.LogWarning(e);
            return decoder(string.Empty);
        }

	}
	
	public static void SaveToPrefs<T>(string key, T dataObject) where T : RequestDecoder<T> {
		if (dataObject == null) {
			Debug.LogError("dataObject is null!");
			return;
		}			
		string saveText = dataObject.Serialize();
        PlayerPrefs.SetString(GetPrefsKeyFor(key, null), saveText);
        PlayerPrefs.Save ();	
	}

    /// <summary>
    /// The second argument is appended, not prepended: key "saveInfo" with "X" gives "saveInfoX",
    /// and null gives "saveInfo".
    /// </summary>
    public static string GetPrefsKeyFor(string key, string forceAuthPrefix) {
        if (forceAuthPrefix != null) {
            return string.Format("{0}{1}", key, forceAuthPrefix);
        }               
        return key;
    }


}
