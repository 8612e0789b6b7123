/*
 * Stores one Progress in PlayerPrefs as four keys, Name, Data, Hash and Format, each named
 * "Save{authPrefix}_{prefix}{type}". SaveProgress serializes and hashes the progress, writes those
 * keys, updates OnlineSaves' hash state and can pass the text to OnlineSaves for upload. Loading
 * reads the Data key, decrypts it with Encryption.AutoDecryptJson and deserializes it, wrapping
 * failures in InvalidSaveException. MergeSaveFormats moves the best of three stored saves into the
 * default keys.
 */
using System;
using UnityEngine;
using Boomlagoon.JSON;
using System.Text;

static class Saves
{
    public static bool isReady = false;
    /// <summary>
    /// Set by SoftSave and by each upload; SaveProgressToServerIfNeeded checks it.
    /// </summary>
    static bool enqueOnlineSave = false;

	public static string GetSaveTextAndHash(Progress progress, out string localHash)
	{
		// LoadProgressFromPlainData sets the same value before Progress.Deserialize, so SaveRandom
		// is 0 both when a save is written and when it is read.
		PintHelper.SaveRandom = 0;
		string protectedText = progress.Serialize(); 
		// This hash is stored under the Hash key, kept as saveState's local hash and sent to the
		// server as currentSaveHash.
		localHash = Encryption.HashString(protectedText);
		return protectedText;
	}

    public static Progress LoadProgressFromBytes(byte[] responseBytes)
    {
        return Progress.Deserialize(Utils.GetString(responseBytes));
    }

    public static void SaveProgress(Progress progress, bool postOnServer, bool saveLocal = true, bool allowBackups = true) {  
		// Any game kind other than Campaign is ignored, so nothing is written or uploaded.
		if (The.gameKind != GameKind.Campaign) {
			Debug.Log("SAVE: Ignoring save because not Campaign gameKind: " + The.gameKind);
			return;				
		}          
        if (postOnServer) {
            Debug.Log("SAVE: !!!!!!!!!!!!!!!!!!!!!!!!!!!!!! SaveProgress postOnServer=" + postOnServer + " " + progress.GetDescription());
        }
        try {
            string hash;
			string protectedText = GetSaveTextAndHash(progress, out hash);
            string packedDesc = progress.GetPackedNiceDescription();
            string niceText = protectedText;
            // With saveLocal false the prefs write is skipped, but the hash below is still
            // recorded as the local hash.
            if (saveLocal) {
                SaveToPrefs(packedDesc, niceText, hash);
                OnlineSaves.SaveCurrentState();
            }                

            Debug.Log("SAVE: Progress saved");                
            OnlineSaves.SaveCurrentState(hash);

            if (postOnServer) {
                // Uploads always pass overwrite true, so the coroutine first fetches the server's
                // current hash.
                OnlineSaves.instance.SaveProgress(protectedText, packedDesc, hash, true, CurrentSaveFormatVersion);
                enqueOnlineSave = true;
            }
        } catch(Exception e) {
            Debug.Log(e.ToString());
        }
    }

    static void SaveToPrefs(string profileName, string saveText, string hash) {
        SaveToPrefsRaw(profileName, saveText, hash, string.Empty);
    }

    /// <summary>
    /// The suffix sits between "Save_" and the type: suffix "" gives "Save_Hash" and "Save_Data".
    /// Format is always written as CurrentSaveFormatVersion.
    /// </summary>
    public static void SaveToPrefsRaw(string profileDescription, string saveText, string hash, string suffix) {
        PlayerPrefs.SetString(SaveFileHash(suffix), hash);
        PlayerPrefs.SetString(SaveFileData(suffix), saveText);
        PlayerPrefs.SetInt(SaveFileFormat(suffix), CurrentSaveFormatVersion);
        PlayerPrefs.SetString(SaveFileName(suffix), profileDescription);	        
        PlayerPrefs.Save ();
        Debug.Log("SAVE: Save " + profileDescription + " saved to PlayerPrefs");              
    }

    /// <summary>
    /// Null and empty forcePrefix both give an empty auth prefix. SaveKey("", "Data") gives
    /// "Save_Data", and SaveKey("", "Data", "dev") gives "Savedev_Data".
    /// </summary>
    private static string SaveKey(string prefix, string type, string forcePrefix = null) {            	               
		string authPrefix = forcePrefix ?? GetAuthPrefix();
        string profileKey = String.Format ("Save{0}_{1}{2}", authPrefix, prefix, type);
        return profileKey;
    }

	static string GetAuthPrefix ()
	{
		return string.Empty;
	}

    public static string SaveFileName(string prefix, string forceAuthPrefix = null)
    {
        return SaveKey (prefix, "Name", forceAuthPrefix);
    }

	public static string SaveFileData(string prefix, string forceAuthPrefix = null)
	{
        return SaveKey (prefix, "Data", forceAuthPrefix);
	}

	public static string SaveFileHash(string prefix, string forceAuthPrefix = null)
	{
       	return SaveKey (prefix, "Hash", forceAuthPrefix);
	}

    /// <summary>
    /// Takes no auth prefix, so Format always lives under the default one.
    /// </summary>
    public static string SaveFileFormat(string prefix)
    {
       	return SaveKey (prefix, "Format");
    }

    /// <summary>
    /// With allowFallbackToDev, empty data under the given auth prefix is replaced by the data and
    /// hash stored under "dev". Every exception, an InvalidSaveException from loading included, is
    /// rethrown as InvalidSaveException "CorruptedSaveFile".
    /// </summary>
    public static Progress LoadProgressRaw(string prefix, string authPrefix = null, bool allowFallbackToDev = true) 
    {
        try { 
	        string SAVE_KEY = SaveFileData(prefix, authPrefix);
            string saveData = PlayerPrefs.GetString(SAVE_KEY);
	        string hash = PlayerPrefs.GetString(SaveFileHash(prefix, authPrefix));
            if (allowFallbackToDev && string.IsNullOrEmpty(saveData)) {
                var fallbackPrefix = "dev"; 
                saveData = PlayerPrefs.GetString(Saves.SaveFileData(prefix, fallbackPrefix));
                hash =  PlayerPrefs.GetString(Saves.SaveFileHash(prefix, fallbackPrefix));
            }

            return LoadProgressFromData(hash, saveData);
        } catch (FormatException fe) {
            throw new InvalidSaveException("CorruptedSaveFile", "Inner exception: " + fe);
        } catch (Exception e) {
            Logger.LogError(e.ToString());
            throw new InvalidSaveException("CorruptedSaveFile", "Inner exception: " + e);
        }
    }

    /// <summary>
    /// Null when Encryption.AutoDecryptJson gives null.
    /// </summary>
    public static Progress LoadProgressFromData(string needHash, string data)
    {            
        string decryptedSaveData = Encryption.AutoDecryptJson(data); 
        if (decryptedSaveData == null) {
            return null;
        } 
        return LoadProgressFromPlainData(needHash, decryptedSaveData);
    }

    public static Progress LoadProgressFromPlainData(string needHash, string plainSaveData)
    {
        // Empty text means no save, so the result is null, not an exception.
        if (string.IsNullOrEmpty(plainSaveData)) {
            Logger.LogWarning("No save file");
			Debug.Log("SAVE: No save file");
            return null;
        }

        // Text that Encryption.IsDecrypted rejects is refused with "WrongSaveEncoding".
        if (!Encryption.IsDecrypted(plainSaveData)) {
            Debug.LogError("Wrong encoding: " + plainSaveData);
            throw new InvalidSaveException("WrongSaveEncoding", "!Encryption.IsDecrypted(decryptedSaveData)");
        }

        try {
            Debug.Log("decryptedSaveData:" + plainSaveData);
            PintHelper.SaveRandom = 0;
            // These PintHelper settings are made right before every load. On failure, MemberPath
            // is logged and cleared before the exception goes on.
            PintHelper.CheckSave = true;
            Progress progress = Progress.Deserialize(plainSaveData);
            return progress;
        } catch(Exception e) {
            Debug.LogError("Exception while parsing save, MemberPathNew: " + PintHelper.MemberPath + ". Exception: " + e);
            PintHelper.ClearPath();
            throw;
        }
    }

    public static bool HasSave() {
		return HasSaveRaw (string.Empty);
    }

	public static bool HasSaveRaw(string prefix, string forceAuthPrefix = null) {
        return !string.IsNullOrEmpty(PlayerPrefs.GetString (SaveFileData(prefix, forceAuthPrefix)));
	}

    public static string LoadDescription (string prefix) {
        return PlayerPrefs.GetString(SaveFileName(prefix));
    }

    public static void SaveProgress() {
        SaveProgress(The.progress, false);
    }

    public static void SaveProgressToServer() {
        SaveProgress(The.progress, true);
    }

    public static Progress LoadSave(bool exceptions) {            
        // Loads only when no progress is current; an existing The.progress is returned as it is.
        if (The.progress == null) {                
            try {					
                // No stored data gives null, which is returned as null in both modes.
                The.progress = LoadProgressRaw(String.Empty);                     
                if (The.progress != null) {                                        
                	The.progress.Check();
                    Debug.LogWarning("<<<<<<< LoadProgress " + The.progress.GetDescription());
                }
            } catch (Exception e) {
                // With exceptions true, The.progress is reset to null and the error rethrown. With
                // false, the error is logged and a default save takes its place.
                if (exceptions) {
                    The.progress = null;
                    throw;
                } else {
                	Debug.LogError(e);
                	The.progress = Progress.CreateDefaultSave();
                }
            }
        }
        return The.progress;
    }

    public static Progress LoadSaveOrCreateNew() {
        Progress fromSave = LoadSave(false);
        if (fromSave == null) {
            Debug.LogError("Progress = NULL!! Creating DEV progress!");
            The.progress = Progress.CreateDefaultSave();
        }
        return The.progress;
    }

    public static void DeleteLocalProgress() {
        // Only the default-prefix keys are removed; saves under other auth prefixes stay.
        PlayerPrefs.DeleteKey(Saves.SaveFileData(string.Empty));
        PlayerPrefs.DeleteKey(Saves.SaveFileName(string.Empty));             
        PlayerPrefs.DeleteKey(Saves.SaveFileFormat(string.Empty));
        PlayerPrefs.DeleteKey(Saves.SaveFileHash(string.Empty));
        PlayerPrefs.Save();
    }

    public static void CheckProgress() {
        if (The.progress == null) {
            Debug.LogError("Progress = NULL!! Creating DEV progress!");
            // LoadSave is tried first, so a stored save beats a default one.
            The.progress = LoadSave(false) ?? Progress.CreateDefaultSave();
        }    
    }

    //Save to server later when needed
    public static void SoftSave()
    {
        SaveProgress();
        Saves.enqueOnlineSave = true;            
    }

    public static void SaveProgressToServerIfNeeded()
    {
        if (enqueOnlineSave) {
            // Upload only: saveLocal false skips the prefs write.
            SaveProgress(The.progress, true, false, false);
        }
    }

    /// <summary>
    /// Written to each save's Format key and sent with each upload.
    /// </summary>
    private static int CurrentSaveFormatVersion = 1;

    public static void MergeSaveFormats()
    {            
        // There are three candidates, all read without the dev fallback: the default keys, keys
        // under the client uid, and keys under a fixed prefix.
        var authPrefixV1 = Auth.GetClientUid();
        var authPrefixV0 = "cd9e459ea708a948d5c2f5a6ca8838cf";
        Progress save0 = LoadProgressRaw(String.Empty, String.Empty, false);
        Progress save1 = LoadProgressRaw(String.Empty, authPrefixV1, false);            
        Progress save2 = LoadProgressRaw(String.Empty, authPrefixV0, false);                        
        if (save0 != null) {
            Debug.Log("SAVE: p0 is " + save0.GetDescription());
        }
        if (save1 != null) {
            Debug.Log("SAVE: p1 is " + save1.GetDescription());
        }
        if (save2 != null) {
            Debug.Log("SAVE: p2 is " + save2.GetDescription());
        }

        // A later candidate wins when it IsBetterThan the best so far, or when that is null.
        // Example: save0 is null, save1 and save2 exist, and save2 is not better than save1. Then
        // save1 is best and is copied to the default keys.
        Progress bestProgress = save0;
	    if (bestProgress == null || (save1 != null && save1.IsBetterThan(bestProgress))) {
		    bestProgress = save1;
	    }
	    if (bestProgress == null || (save2 != null && save2.IsBetterThan(bestProgress))) {
		    bestProgress = save2;
	    }
        if (bestProgress != null) {
            Debug.Log("SAVE: best is " + bestProgress.GetDescription());
        }
        // ReferenceEquals names the winning slot; when save0 wins, or all three are null, nothing
        // moves.
        if (save1 != null && ReferenceEquals(bestProgress, save1)) {
            MoveSaveToDefault(authPrefixV1);
        } else if (save2 != null && ReferenceEquals(bestProgress, save2)) {
            MoveSaveToDefault(authPrefixV0);
        }
    }

    private static void MoveSaveToDefault(string fromPrefix)
    {
        // Name, Data and Hash are copied; SaveToPrefsRaw writes Format as the current version.
        var fromNameKey = SaveFileName(string.Empty, fromPrefix);
        var fromDataKey = SaveFileData(string.Empty, fromPrefix);
        var fromHashKey = SaveFileHash(string.Empty, fromPrefix);

        string niceName = PlayerPrefs.GetString(fromNameKey);
        string saveData = PlayerPrefs.GetString(fromDataKey);
        string hash = PlayerPrefs.GetString(fromHashKey);
        Debug.LogError("SAVE: Copy " + fromDataKey + " (" + Saves.LoadDescription(fromPrefix) + ") to default (" + Saves.LoadDescription(string.Empty) + ")");
        Saves.SaveToPrefsRaw(niceName, saveData, hash, string.Empty);
        
        // The old keys are deleted only once the default Data key exists.
        if (PlayerPrefs.HasKey(Saves.SaveFileData(string.Empty))) {
            DeleteSave(fromPrefix);
        }
    }

    /// <summary>
    /// Removes Name, Data and Hash under the prefix; the Format key takes no auth prefix and stays.
    /// </summary>
    static void DeleteSave(string authPrefix) {  
        var fromNameKey = SaveFileName(string.Empty, authPrefix);
        var fromDataKey = SaveFileData(string.Empty, authPrefix);
        var fromHashKey = SaveFileHash(string.Empty, authPrefix);
        Debug.LogError("SAVE: Deleting old format save " + fromDataKey + " (" + Saves.LoadDescription(authPrefix) + ")");
        PlayerPrefs.DeleteKey(fromNameKey);
        PlayerPrefs.DeleteKey(fromDataKey);
        PlayerPrefs.DeleteKey(fromHashKey);            
        PlayerPrefs.Save();            
    }        
}
