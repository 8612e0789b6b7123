/*
 * Keeps the local save and the server save in step. Init restores hash state from the "saveInfo"
 * prefs key and merges legacy saves into the default keys. InitSystemCoroutine then loads local
 * progress and, for a signed-in player, downloads the server save and keeps the better one before
 * OnProgressReady. Uploads run in SaveProgressCoroutine, where a timer lets one top-level upload
 * run at a time and globalToken lets a callback tell that a newer upload has started.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using Boomlagoon.JSON;

public class OnlineSaves : MonoBehaviour
{
	internal static OnlineSaves instance;
	static SaveTransactions saveTransactions; 

	private RealTimer saveTimer;
	/// <summary>
	/// Written by SaveCurrentState and read back in Init; remoteSaveHash goes out as lastSaveHash
	/// with each upload.
	/// </summary>
	private static SaveProgressState saveState = new SaveProgressState();

	private static int globalToken = 0;
	public static bool initialized =  false;

	public static void SetInstance(OnlineSaves component)
	{
		instance = component;
	}

	public static void Init()
	{		
        initialized = true;
		saveTransactions = SaveTransactions.Create();
		saveState = IntegrationUtils.ReadPrefs("saveInfo", SaveProgressState.Deserialize);
		// Must run before InitSystemCoroutine, which reads only the default keys that this step
		// may fill from a legacy prefix.
		Saves.MergeSaveFormats ();

		if (Auth.currentAuth != null) {
			GameInit.PlayerAuthorized(Auth.currentAuth, saveState, Wealth.playerWealth.Get(WealthType.RUBIES), The.paymentService.GetPartnerName ());
		}
		InitSystemCoroutine();
	}

	public static void Reinit()
	{
		// Cleared first, so anything checking Saves.isReady waits until the reload reaches
		// OnProgressReady again.
		Saves.isReady = false;
		Init();
	}

	public static void InitSystemCoroutine()
	{
		// HasSave looks only at the default Data key, so a first run is one with nothing stored
		// there.
		if (!Saves.HasSave ()) {
			The.paymentService.OnFirstRun ();
		}


		Progress localProgress = The.progress;
		if (localProgress == null) {
			try {
				// LoadSave(true) rethrows load failures and leaves The.progress null on one. No
				// stored data gives null, which is replaced by a default save here.
				localProgress = Saves.LoadSave (true);
				
				if (localProgress == null)
                {
                    Logger.Log("SAVE: Clearing local save");
					saveState.localSaveHash = null;
					The.progress = Progress.CreateDefaultSave();
					localProgress = The.progress;
				} else {
					Logger.Log ("SAVE: Session save already found");
				}
			} catch (InvalidSaveException ise) {
                Debug.Log("SAVE: Save is broken");
				Debug.LogError (ise);
				// A broken save clears the local hash and leaves localProgress null, which turns
				// off the local branches below.
				saveState.localSaveHash = null;
			}
		}

		// Without auth there is no server copy: a default save fills any gap and progress is ready
		// at once.
		if (!Auth.IsAuthEnabled()) {					
			LoginToken token = new LoginToken();				
			if (The.progress == null) {
				The.progress = Progress.CreateDefaultSave();				
			}
			token.giftAfter = Friends.giftAfter;
			Auth.loginData = new LoginData(token);
			OnProgressReady();	
		} else {
			if (Auth.currentAuth == null) {
				if (localProgress != null) {
					The.progress = localProgress;
				} 
                // Auth is enabled but nobody is signed in, so local progress, if any, becomes
                // current without contacting the server.
                OnProgressReady();                   
            } else { 
				Progress serverProgress = null;
				Server.SendPostRequestBytes(LoadSaveRequest.CreateLoadSaveRequest(), (responseData) => { 
					string localHash;
					string localProtSave = Saves.GetSaveTextAndHash(localProgress, out localHash);
					Debug.Log("SAVE: Real local save hash = " + localHash + ". Text = \nProtected text: " + localProtSave);
	                try { 
	                    // Any exception here leaves serverProgress null, so the local save is kept
	                    // when there is one.
	                    serverProgress = Saves.LoadProgressFromBytes(responseData.www.ResponseBytes());		                    
	                } catch (Exception e) {
	                    Debug.LogError("Error while loading progress from server: " + e);
	                }
	                // With both saves null, neither resolver runs, so OnProgressReady is not
	                // called and Saves.isReady stays false.
	                if (serverProgress!= null) {
	                    if (serverProgress.IsBetterThan(localProgress)) {
							Debug.Log("Take server save");
	                        ResolveMergeDialogAsServer2(serverProgress);	                        
	                    } else {
	                        if (localProgress != null) {
	                            ResolveMergeDialogAsLocal2(localProgress, serverProgress);
	                        }
	                    }	                    	     	                    
	                } else if (localProgress != null) { 
						ResolveMergeDialogAsLocal2(localProgress, serverProgress);
					}   
	                
	            }); 	
			}
        }
	}

    static void OnProgressReady() {
		Saves.isReady = true;
        IntegrationCallbacks.OnProgressReady();
    }

    public void SaveProgress(string saveText, string desc, string currentHash, bool overwrite, int format) {
        if (!initialized) {
            Debug.LogError("SAVE: Online saves not initialized");
            return;
        }
	    StartCoroutine(SaveProgressCoroutine(saveText, desc, currentHash, overwrite, format));
    }

    private IEnumerator SaveProgressCoroutine(string saveText, string desc, string currentHash, bool overwrite, int format, int deep = 0)
    {
        if (Auth.currentAuth == null) {
            yield break;
        }
		// Only top-level calls (deep 0) wait for the previous timer to end or be cleared; a retry
		// started from a callback goes straight on.
		while (deep == 0 && saveTimer != null && !saveTimer.IsEnded()) {
			yield return null;
		}

		// Each handled answer sets saveTimer to null. If no answer comes, the timer's end lets the
		// next upload through, and its new token makes the late answer stale. Example: upload A
		// holds token 1 and its timer ends, upload B raises the token to 2, and A's answer then
		// fails FitToken(1) and is logged as "timout_on_request".
		saveTimer = new RealTimer(300f);
		if (deep == 0) {
			globalToken ++;
		}
		// A retry keeps the token of the upload that started it, since globalToken is raised only
		// at deep 0.
		int localToken = globalToken;

		// Text that Encryption.IsDecrypted accepts is sent as Base64 of its UTF-8 bytes; any other
		// text is sent unchanged.
		if (Encryption.IsDecrypted(saveText)) {
			saveText = Utils.ToBase64String(Utils.UTF8GetBytes(saveText));
		}

        if (overwrite)
        {
			// Refreshes the known remote hash before uploading. GetServerInfo skips the callback
			// when the request or its decoding fails, which leaves the old hash in place.
			yield return StartCoroutine(GetServerInfo((SaveLogInfo info) => {
				if (info != null && FitToken(localToken)) {
                    saveState.remoteSaveHash = info.saveHash;
                }
			}));
			if (!FitToken(localToken)) {
				SaveInfo.CollectSaveInfo(currentHash, saveState.remoteSaveHash, String.Empty, desc, "timout_on_get_server_hash");
				yield break;
			}
        }

        Debug.Log("SAVE: Start saving to server, currentHash:" + currentHash + " lastKnownRemoteSave:" + saveState.remoteSaveHash + " token " + localToken);
		SaveInfo.CollectSaveInfo(currentHash, saveState.remoteSaveHash, String.Empty, desc, "start_saving");
		// Recording the hashes lets a later NewerSaveExists answer be checked with HasHash against
		// the transactions this client started.
		SaveTransaction saveTransaction = new SaveTransaction();
		saveTransaction.LocalSaveHash  = currentHash;
		saveTransaction.RemoteSaveHash = saveState.remoteSaveHash;
		saveTransaction.LocalDescription = desc;
		saveTransactions.StartTransaction(saveTransaction);
        var saveProgressRequest = SaveProgressRequest(saveText, desc, currentHash, saveState.remoteSaveHash, format);	      
        Server.SendPostRequest(saveProgressRequest, (request) => { 				
            if (!FitToken(localToken)) {
				SaveInfo.CollectSaveInfo(currentHash, saveState.remoteSaveHash, String.Empty, desc, "timout_on_request");
                return;             
            }	 
            try {
                SaveLogInfo saveInfo = request.DecodeResponse(SaveLogInfo.Deserialize);
                if (saveInfo != null) {
                    SaveInfo.CollectSaveInfo(currentHash, saveState.remoteSaveHash, saveInfo.saveHash, desc, "saved");
                    Debug.Log("SAVE: Saved to server hash: " + saveInfo.saveHash);
                    saveState.remoteSaveHash = saveInfo.saveHash;
                    SaveCurrentState();
					saveTimer = null;
                } else {
                    SaveInfo.CollectSaveInfo(currentHash, saveState.remoteSaveHash, "empty", desc, "not_saved_null_response");
					saveTimer = null;
                }	                
            } catch (ErrorException ee) {
                // At deep 0 the client asks for the server's hash; if it is one of its own
                // transactions, it adopts it and retries once at deep 1. At deep 1 it gives up.
                if (ee.error == "NewerSaveExists") {
					SaveInfo.CollectSaveInfo(currentHash, saveState.remoteSaveHash, "unknown", desc, "newer_save_exist");
                    Debug.Log("SAVE: Newer save exists");
					if (deep == 0) {
						Server.SendPostRequest(SaveInfoRequest.CreateSaveInfoRequest(), www => {
							if (!FitToken(localToken)) {
								return;
							}
							// Freed before the answer is read, so no answer keeps later saves waiting; a retry
							// takes a timer of its own.
							saveTimer = null;
							var serverSaveInfo = www.DecodeResponse(SaveLogInfo.Deserialize);
							Debug.Log("SAVE: Remote save info:" + serverSaveInfo.saveHash + " but expected " + saveState.remoteSaveHash + " TODO:offer to choose between local/remote");								
							// A hash not in saveTransactions is left alone: remoteSaveHash keeps
							// its old value and no retry runs.
							if (saveTransactions.HasHash(serverSaveInfo.saveHash)) {
								saveState.remoteSaveHash = serverSaveInfo.saveHash;
								Debug.Log("SAVE: Remembered save hash! " + serverSaveInfo.saveHash + ". Restart saving process.");
								SaveInfo.CollectSaveInfo(currentHash, saveState.remoteSaveHash, "unknown", desc, "remember_server_hash");
								StartCoroutine(SaveProgressCoroutine(saveText, desc, currentHash, overwrite, format, deep + 1));
							} else {
								SaveInfo.CollectSaveInfo(currentHash, saveState.remoteSaveHash, "unknown", desc, "cannot_remember");
								Debug.Log("SAVE: nothing we can do.");
							}
						});
					} else {
						saveTimer = null;
					}
                } else {
					SaveInfo.CollectSaveInfo(currentHash, saveState.remoteSaveHash, "unknown", ee.ToString(), "unknown_error");
                    Debug.Log("SAVE: Error: " + ee);
					saveTimer = null;
                }
            } catch (Exception e) {
                Debug.LogError("SAVE: " + e.ToString());
				SaveInfo.CollectSaveInfo(currentHash, saveState.remoteSaveHash, "unknown", e.ToString(), "fatal_error");
				saveTimer = null;
            }
	    });
    }

    /// <summary>
    /// Runs inside the caller's coroutine, so the caller resumes only after the answer arrives or
    /// fails.
    /// </summary>
    IEnumerator GetServerInfo(Action<SaveLogInfo> callback)
    {            
        var www = SaveInfoRequest.CreateSaveInfoRequest().EncodeRequestWWWPost();
        yield return StartCoroutine(www.www.WaitForResponse());
        if (www.www.exception != null) {
            Debug.Log("Error while processing request:" + www.www.exception + " request:" + www.www.InfoString(true));
            yield break;
        } else {
            try { 
                var info = www.DecodeResponse(SaveLogInfo.Deserialize);
	            callback(info);
            } catch (Exception) {
                Debug.Log("No saves");
            }
        }
    }

	bool FitToken(int localToken)
	{
		if (localToken == globalToken) {
			return true;
		} else {
			Debug.LogError("SAVE: save token " + localToken + " is old");
			return false;
		}
	}

	/// <summary>
	/// The request carries the new hash as currentSaveHash and the last known remote hash as
	/// lastSaveHash.
	/// </summary>
	private AbstractRequest SaveProgressRequest (string aData, string aDesc, string currentHash, string lastSaveHash, int format) {
        if (Auth.currentAuth == null) {
            return null;
        }
        SaveProgressRequest request = new SaveProgressRequest() { data = aData, desc = aDesc, currentSaveHash = currentHash, lastSaveHash = lastSaveHash, format = format};            
		return Server.WrapRequest(request);
	}

	public static void SaveCurrentState(string hash = "")
	{			
        // An empty hash keeps the stored local hash; saveState is written to prefs either way.
        if (!string.IsNullOrEmpty(hash)) {
            saveState.localSaveHash = hash;
        }
		IntegrationUtils.SaveToPrefs("saveInfo", saveState);
	}

    internal static void ResolveMergeDialogAsServer2(Progress serverProgress)
    {
        // The server save replaces the current one and is written to prefs without being uploaded
        // again; Saves.SaveProgress skips this outside Campaign.
        The.progress = serverProgress;
        Saves.SaveProgress(The.progress, false, true);
        OnlineSaves.OnProgressReady();
    }

    private static void ResolveMergeDialogAsLocal2(Progress localProgress, Progress serverProgress)
    {
        // The local save wins, and its hash is recorded as the remote hash, so the next upload
        // names it as lastSaveHash.
        The.progress = localProgress;
		string currentHash;
		Saves.GetSaveTextAndHash(localProgress, out currentHash);
        saveState.remoteSaveHash = currentHash;
        OnlineSaves.SaveCurrentState();
        OnlineSaves.OnProgressReady();
    }
}
