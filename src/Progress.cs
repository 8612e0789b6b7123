/*
 * Holds a player's save state: artifacts, per-campaign level progress and booster counts. It
 * converts that state to and from JSON, reading and writing the three dictionaries in the same
 * order. Around each section and each entry it pushes a member name onto PintHelper and pops it
 * afterwards, so the helper's name stack follows the JSON path. Completing a level updates
 * campaign progress, records the best score, reports to the server and saves. Unlock and
 * completion queries combine the stored progress with the static campaign setup.
 */
using System;
using System.Collections.Generic;
using Boomlagoon.JSON;
using UnityEngine;
using System.Text;

public class Progress
{
	public DictionaryFixed<int, Artifact> Artifacts = new DictionaryFixed<int, Artifact> ();
	public DictionaryFixed<Campaign, CampaignProgress> ProgressByCampaign = new DictionaryFixed<Campaign, CampaignProgress> ();
	/// <summary>
	/// Booster counts per spell kind, stored as pint. GetBoosterCount adds missing kinds on demand.
	/// </summary>
	public DictionaryFixed<SpellKind, pint> Boosters = new DictionaryFixed<SpellKind, pint> ();

	public Progress ()
	{
	}

	/// <summary>
	/// Lazily creates and stores an empty CampaignProgress, so even read-only queries such as
	/// IsLevelUnlocked or IsCampaignCompleted can add entries to ProgressByCampaign, and those
	/// entries are serialized later.
	/// </summary>
	public CampaignProgress GetCampaignProgress (Campaign campaign)
	{
		CampaignProgress campaignProgress;
		if (!ProgressByCampaign.TryGetValue (campaign, out campaignProgress)) {
			campaignProgress = new CampaignProgress ();
			ProgressByCampaign.Add (campaign, campaignProgress);
		}
		
		return campaignProgress;
	}

	#region serialization

	public static Progress Deserialize (string s)
	{
		return DeserializeJson (JsonObject.Parse (s));
	}

	/// <summary>
	/// Returns null for a null source. A section missing from the JSON leaves the empty dictionary
	/// from the field initializer in place.
	/// </summary>
	public static Progress DeserializeJson (JsonObject source)
	{
		if (source == null) {
			return null;
		}
		
		Progress progress = new Progress ();
// Each section's push is matched by a pop after its if block, so the name stack stays balanced
// even when the section is absent.
PintHelper.PushMemberName("Artifacts");
		JsonObject artifactsObject = source.GetObject ("Artifacts");
		if (artifactsObject != null) {
			progress.Artifacts = new DictionaryFixed<int, Artifact> ();
			foreach (var pair in artifactsObject) {
				int key;
				// A leading '+' is stripped before parsing. If parsing fails, TryParse leaves key
				// at 0.
				int.TryParse (pair.Key.TrimStart ('+'), out key);
PintHelper.PushMemberName(key.ToString());
				Artifact value = Artifact.DeserializeJson (pair.Value.Obj);
PintHelper.PopMemberName();
				progress.Artifacts.Add (key, value);
			}
		}
PintHelper.PopMemberName();
PintHelper.PushMemberName("ProgressByCampaign");
		JsonObject ProgressByCampaignObject = source.GetObject ("ProgressByCampaign");
		if (ProgressByCampaignObject != null) {
			progress.ProgressByCampaign = new DictionaryFixed<Campaign, CampaignProgress> ();
			foreach (var pair in ProgressByCampaignObject) {
				// A key that decodes to an empty string, or that Enum.Parse rejects, falls back to
				// Campaign.None. The error is only logged, so one bad key does not abort the whole
				// load.
				Campaign key = Campaign.None; 
				try {
					string decoded = Utils.DecodeEncodedNonAsciiCharacters (pair.Key);
					if (decoded != string.Empty) {
						key = (Campaign)Enum.Parse (typeof(Campaign), decoded);
					}
				} catch (Exception exc) {
					Debug.LogError ("Enum parse error " + exc);
				}
PintHelper.PushMemberName(key.ToString());
				CampaignProgress value = CampaignProgress.DeserializeJson (pair.Value.Obj);
PintHelper.PopMemberName();
				progress.ProgressByCampaign.Add (key, value);
			}
		}
PintHelper.PopMemberName();
PintHelper.PushMemberName("Boosters");
		JsonObject BoostersObject = source.GetObject ("Boosters");
		if (BoostersObject != null) {
			progress.Boosters = new DictionaryFixed<SpellKind, pint> ();
			foreach (var pair in BoostersObject) {
				SpellKind key = SpellKind.None; 
				try {
					string decoded = Utils.DecodeEncodedNonAsciiCharacters (pair.Key);
					if (decoded != string.Empty) {
						key = (SpellKind)Enum.Parse (typeof(SpellKind), decoded);
					}
				} catch (Exception exc) {
					Debug.LogError ("Enum parse error " + exc);
				}
PintHelper.PushMemberName(key.ToString());
				// Reads the value written by EncryptForSave in SerializeJson.
				pint value = pint.Parse (pair.Value);
PintHelper.PopMemberName();
				progress.Boosters.Add (key, value);
			}
		}
PintHelper.PopMemberName();
		
		return progress;
	}

	public string Serialize ()
	{
		return SerializeJson ().ToString ();
	}

	/// <summary>
	/// Writes a "_t" tag of "Progress", then the three sections in the same order DeserializeJson
	/// reads them. Enum keys are written with ToString, which Enum.Parse can read back, and int
	/// keys are written without a '+'.
	/// </summary>
	public JsonObject SerializeJson ()
	{
		var jsonObject = new JsonObject ();

jsonObject.Add("_t", "Progress");
PintHelper.PushMemberName("Artifacts");
		if (Artifacts != null) {
			JsonObject artifactsObject = new JsonObject ();
			foreach (KeyValuePair<int, Artifact> artifactPair in Artifacts) {
					PintHelper.PushMemberName(artifactPair.Key.ToString());
				if (artifactsObject != null) {
					artifactsObject.Add (artifactPair.Key.ToString (), artifactPair.Value.SerializeJson ());
				}
PintHelper.PopMemberName();
			}
			jsonObject.Add ("Artifacts", artifactsObject);
		}
PintHelper.PopMemberName();
PintHelper.PushMemberName("ProgressByCampaign");
		if (ProgressByCampaign != null) {
			JsonObject ProgressByCampaignObject = new JsonObject ();
			foreach (KeyValuePair<Campaign, CampaignProgress> ProgressByCampaignPair in ProgressByCampaign) {
					PintHelper.PushMemberName(ProgressByCampaignPair.Key.ToString());
				if (ProgressByCampaignObject != null) {
					ProgressByCampaignObject.Add (ProgressByCampaignPair.Key.ToString (), ProgressByCampaignPair.Value.SerializeJson ());
				}
PintHelper.PopMemberName();
			}
			jsonObject.Add ("ProgressByCampaign", ProgressByCampaignObject);
		}
PintHelper.PopMemberName();
PintHelper.PushMemberName("Boosters");
		if (Boosters != null) {
			JsonObject BoostersObject = new JsonObject ();
			foreach (KeyValuePair<SpellKind, pint> BoosterPair in Boosters) {
					PintHelper.PushMemberName(BoosterPair.Key.ToString());
				// Booster counts are stored in their EncryptForSave form rather than as plain
				// numbers.
				BoostersObject.Add (BoosterPair.Key.ToString (), BoosterPair.Value.EncryptForSave ());
PintHelper.PopMemberName();
			}
			jsonObject.Add ("Boosters", BoostersObject);
		}
PintHelper.PopMemberName();
		
		return jsonObject;
	}

	#endregion

	#region completing level

	/// <summary>
	/// Unlocks the next level before anything else, then returns a life and records the score. If
	/// an entry already exists, only a higher score replaces it: a stored 1500 stays 1500 after a
	/// run of 1200. It then completes the level and finally saves to the server, so the saved state
	/// includes all of these changes.
	/// </summary>
	public void SetLevelCompleted (Campaign campaign, int levelIndex, int scores)
	{
		GetCampaignProgress (campaign).UnlockLevel (levelIndex + 1); // unlock next level
		Debug.Log ("Level completed:" + campaign + " #" + levelIndex + ":" + scores);
		Wealth.ReturnLife ();
        
		CampaignProgress campaignProgress = GetCampaignProgress (campaign);
		LevelProgress levelProgress;
		if (!campaignProgress.levelProgress.TryGetValue (levelIndex, out levelProgress)) {
			levelProgress = new LevelProgress (scores);
			campaignProgress.levelProgress [levelIndex] = levelProgress;
		} else {
			levelProgress.MaxScores = Mathf.Max (levelProgress.MaxScores, scores);
		}

		CompleteLevel (CampaignConfig.GetCampaign (campaign).GetLevelByIndex (levelIndex), scores);
        
		Saves.SaveProgressToServer ();
	}

	#endregion

	#region descriptions

	public string GetNiceDescription (SaveNiceDescription niceDescription)
	{
		return string.Format (Localization.Get ("SaveDescription"),
		                      niceDescription.Device,
		                      niceDescription.DateTime,
		                      niceDescription.LevelsCompleted);
	}

	/// <summary>
	/// Example: "A;B;7" gives DateTime "A", Device "B" and LevelsCompleted 7. Text without ';'
	/// becomes DateTime in full.
	/// </summary>
	public static SaveNiceDescription GetDescriptionFromText (string descr)
	{
		SaveNiceDescription saveNiceDescription = new SaveNiceDescription ();
		// Fields come in the order GetPackedNiceDescription writes them: the date and time first,
		// then the device, then the level count.
		string[] sa = descr.Split (';');
		if (sa.Length > 0) {
			saveNiceDescription.DateTime = sa [0];
		} else {
			saveNiceDescription.DateTime = descr.Substring (0, 17);            
		}
		if (sa.Length > 1) {
			saveNiceDescription.Device = sa [1];
		}
		if (sa.Length > 2) {
			// A missing or non-numeric third field leaves LevelsCompleted at 0.
			int.TryParse (sa [2], out saveNiceDescription.LevelsCompleted);
		}
		return saveNiceDescription;
	}

	#endregion

	/// <summary>
	/// Resets PintHelper.SaveRandom to 0 before serializing. The local hash covers exactly the
	/// returned text, so any later change to that text will no longer match the hash.
	/// </summary>
	public string GetSaveTextAndHash (out string localHash)
	{
		PintHelper.SaveRandom = 0;
		string serialized = Serialize ();
		Debug.Log ("Save serialized to: \n" + serialized);
		localHash = Encryption.HashString (serialized);
		return serialized;
	}

	/// <summary>
	/// Converts the bytes to a string with Utils.GetString and parses it. If the parse yields null,
	/// DeserializeJson returns null as well.
	/// </summary>
	public static Progress LoadProgressFromBytes (string saveHash, byte[] responseBytes)
	{
		return Deserialize (Utils.GetString (responseBytes));
	}


	public string GetPlainSaveText ()
	{
		Debug.LogError ("Not implemented!");
		return string.Empty;
	}


	/// <summary>
	/// Builds the same semicolon-separated order that GetDescriptionFromText reads. The date and
	/// time are local time, and the level count includes only levels with a positive score.
	/// </summary>
	public string GetPackedNiceDescription ()
	{
		StringBuilder sb = new StringBuilder ();
		Utils.AppendSemicolon (sb, String.Format ("{0:yyyy-MM-dd HH:mm}", DateTime.Now));   // Дата и время сохранения
		Utils.AppendSemicolon (sb, Utils.GetDeviceName ());    // Устройство, с которого делалось сохранение
		Utils.AppendSemicolon (sb, GetTotalLevelsCount ().ToString ());    // Уровни
		return sb.ToString ();
	}

	public void OnRubiesConsumed (int value)
	{
	}

	/// <summary>
	/// Counts only the entries of the highest unlocked campaign, not all campaigns, and may create
	/// that campaign's entry as a side effect.
	/// </summary>
	public string GetDescription ()
	{
		int checkSum = 0;
			CampaignProgress campaignProgress = GetCampaignProgress (ProgressLogic.GetMaxUnlockedCampaign ());
			checkSum += campaignProgress.levelProgress.Count;
		int totalCompleted = checkSum;

		return String.Format (
			"Completed: {0}",
			totalCompleted);
	}

	/// <summary>
	/// Counts every stored level entry, including entries with zero score. Compare
	/// GetTotalLevelsCount, which counts only scored levels.
	/// </summary>
	public int GetTotalCompletedLevelsCount ()
	{
		int count = 0;
		foreach (var campaignPair in ProgressByCampaign) {
			count += campaignPair.Value.levelProgress.Count;
		}
		return count;
	}

	/// <summary>
	/// Counts only levels whose MaxScores is above 0. IsBetterThan and GetPackedNiceDescription use
	/// this count.
	/// </summary>
	private int GetTotalLevelsCount ()
	{
		int count = 0;
		foreach (var campaignPair in ProgressByCampaign) {
			foreach (var levelPair in campaignPair.Value.levelProgress) {
				if (levelPair.Value.MaxScores > 0) {
					++count;
				}
			}
		}
		return count;
	}

	/// <summary>
	/// For each campaign, keeps only levels with a positive score, and lastLevel is the highest
	/// such index. Example: scores {1:300, 2:0, 4:150} give levelScores {1:300, 4:150} and
	/// lastLevel 4. A campaign with no scored level gets lastLevel 0, and null campaign entries are
	/// skipped.
	/// </summary>
	internal LevelsStatus GetAllLevelScores ()
	{
		LevelsStatus allLevelProgress = new LevelsStatus ();
		allLevelProgress.levels = new DictionaryFixed<Campaign, CampaignInfo> ();
		
		foreach (var campaignPair in ProgressByCampaign) {
			Campaign key = campaignPair.Key;
			CampaignProgress campaignProgress = campaignPair.Value;
			if (campaignProgress != null) {
				CampaignInfo campaignScores = new CampaignInfo ();
				campaignScores.levelScores = new DictionaryFixed<int, int> ();

				int maxCompletedLevel = 0;
				foreach (var pair in campaignProgress.levelProgress) {
					LevelProgress levelProgress = pair.Value;
					int levelIndex = pair.Key;
					if (levelProgress != null && levelProgress.MaxScores > 0) {
						maxCompletedLevel = Math.Max (maxCompletedLevel, levelIndex);
						campaignScores.levelScores.Add (levelIndex, levelProgress.MaxScores);
					}
				}
				
				campaignScores.lastLevel = maxCompletedLevel;
				allLevelProgress.levels.Add (key, campaignScores);
			}
		}
		return allLevelProgress;
	}

	/// <summary>
	/// Each match overwrites the previous one, so the result is the last level in list order that
	/// is unlocked but not completed. It is null when the campaign is missing from the setup or no
	/// level matches.
	/// </summary>
	public LevelConfig DetectNextUnlockedLevel ()
	{
		LevelConfig nextUnlockedLevel = null;
		
		Campaign maxUnlockedCampaign = ProgressLogic.GetMaxUnlockedCampaign ();
		if (CampaignSetup.Campaigns.ContainsKey (maxUnlockedCampaign)) {
					foreach (var level in CampaignSetup.Campaigns [maxUnlockedCampaign].Levels) {
						if (IsLevelUnlocked (level) && !IsLevelCompleted (level)) {
							nextUnlockedLevel = level;
						}
					}
		}
		
		return nextUnlockedLevel;
	}


	#region levels status

	public CampaignLevelIndex GetMaxUnlockedLevelAndCampaign ()
	{
		// The level index is raised to at least 1, so a campaign whose stored
		// maxUnlockedLevelIndex is 0 reports level 1.
		return new CampaignLevelIndex (
			ProgressLogic.GetMaxUnlockedCampaign (),
			Math.Max (1, GetCampaignProgress (ProgressLogic.GetMaxUnlockedCampaign ()).maxUnlockedLevelIndex)
		);
	}

	#endregion

	#region campaigns level completing

	/// <summary>
	/// Marks the level in its campaign's progress, then reports the index, campaign, a true flag
	/// and the score to Server.
	/// </summary>
	public void CompleteLevel (LevelConfig level, int scores)
	{
		Debug.Log ("Complete level " + level.Name);
		
		GetCampaignProgress (level.Campaign).CompleteLevel (level.Index);
		Server.UpdateLastLevel (level.Index, level.Campaign, true, scores);

	}

	internal static void ApplyReward (LevelConfig level, bool justCompleted = false)
	{
		// Rewards are paid only outside the editor and only when the partner config disables
		// real-money purchases. The per-win reward is paid every time, and the one-time reward is
		// added only when justCompleted is true. Amounts are looked up per campaign and indexed by
		// level index.
		if (!The.setup.editorEnabled && PartnerSetup.currentPartnerConfig.realMoneyPurchaseDisabled) {
			// reward inc
			int rewardRubiesIncrease = GoldSetup.RubyRewardForMissionEveryWin [level.Campaign].GetIntValue (level.Index);
			Wealth.Add (WealthType.RUBIES, rewardRubiesIncrease, TransactionType.BonusIncome);
			ConfirmPopup.ShowPopup (string.Format (Localization.Get ("RewardEveryWin"), rewardRubiesIncrease));
			Debug.Log ("RewardEveryWin " + rewardRubiesIncrease);

			// total reward inc

			if (justCompleted) {
				int rewardRubiesTotal = GoldSetup.RubyRewardForMissionOnce [level.Campaign].GetIntValue (level.Index);
				Wealth.Add (WealthType.RUBIES, rewardRubiesTotal, TransactionType.BonusIncome);
				ConfirmPopup.ShowPopup (string.Format (Localization.Get ("RewardOnce"), rewardRubiesTotal));
				Debug.Log ("RewardOnce " + rewardRubiesTotal);
			}
		}
	}

	#endregion

	#region state

	public bool IsLevelCompleted (LevelConfig level)
	{
		if (level == null) {
			Debug.LogError ("Trying to get completed state for null level!");
			return false;
		}
		
		LevelProgress levelProgress;
		if (GetCampaignProgress (level.Campaign).levelProgress.TryGetValue (level.Index, out levelProgress)) {
			// An entry with a score of 0 counts as not completed.
			return levelProgress.MaxScores > 0;
		}
		return false;
	}

	/// <summary>
	/// Adds one case to ShouldLevelBeCompleted: the first level of any unlocked campaign.
	/// </summary>
	private bool ShouldLevelBeUnlocked (LevelConfig level, CampaignLevelIndex maxUnlockedLevel)
	{
		return ShouldLevelBeCompleted (level, maxUnlockedLevel) ||
		IsCampaignUnlocked (level.Campaign) && level.Index == 1;
	}

	/// <summary>
	/// True for any level in an earlier campaign (by enum order), or for a lower index in the same
	/// campaign. With a maximum of (C, 5), level C#4 qualifies but C#5 does not.
	/// </summary>
	private bool ShouldLevelBeCompleted (LevelConfig level, CampaignLevelIndex maxUnlockedLevel)
	{
		return level.Campaign < maxUnlockedLevel.campaign ||
		level.Campaign == maxUnlockedLevel.campaign && level.Index < maxUnlockedLevel.levelIndex;
	}

	public bool IsLevelUnlocked (LevelConfig level)
	{
		if (level == null) {
			Debug.LogError ("Trying to get unlocked state for null level!");
			return false;
		}
		
		// Example: with a stored maximum of 3, levels 1 to 3 are unlocked. Level 1 is also
		// unlocked whenever its campaign is.
		return GetCampaignProgress (level.Campaign).maxUnlockedLevelIndex >= level.Index ||
		IsCampaignUnlocked (level.Campaign) && level.Index == 1;
	}

	/// <summary>
	/// Uses the Campaigns indexer directly on the campaign. With an empty requirements list the
	/// result is true. Once one requirement fails, &amp;&amp; skips IsCampaignCompleted for the
	/// remaining ones.
	/// </summary>
	public bool IsCampaignUnlocked (Campaign campaign)
	{
		CampaignConfig camConfig = CampaignSetup.Campaigns [campaign];
		if (camConfig.IsUnlockedByDefault ()) {
			return true;
		}
		
		bool allCampaignRequirementsDone = true;
		foreach (Campaign campaignReq in camConfig.Requirements) {
			allCampaignRequirementsDone = allCampaignRequirementsDone && IsCampaignCompleted (campaignReq);
		}
		return allCampaignRequirementsDone;
	}

	public bool IsCampaignCompleted (Campaign campaign)
	{
		CampaignProgress campaignProgress = GetCampaignProgress (campaign);

		CampaignConfig campaignConfig = CampaignSetup.Campaigns [campaign];
		LevelConfig lastLevel = null;
		// The last level is Levels[GetLevelCount() - 1]. If the count is 0 or the list is shorter,
		// the error is logged and the campaign counts as not completed.
		int lastLevelIndex = campaignConfig.GetLevelCount () - 1;
		if (lastLevelIndex >= 0 && campaignConfig.Levels.Count > lastLevelIndex) {
			lastLevel = campaignConfig.Levels [lastLevelIndex];
		} else {
			Debug.LogError ("Last level not found: " + lastLevelIndex + " & " + campaignConfig.Levels.Count);
			return false;
		}
		
		// Example: with 20 levels, a stored maximum of 21 counts as completed even if level 20 has
		// no score.
		return campaignProgress.maxUnlockedLevelIndex > campaignConfig.GetLevelCount () || //consider all levels completed after unlocking new campaign	
			IsLevelCompleted (lastLevel);
	}

	#endregion

	#region Booster

	/// <summary>
	/// Does nothing and returns false when no boosters of this kind remain. Otherwise it applies
	/// the effect (AddMoves adds 5 moves), uses up one booster, and notifies game logic.
	/// </summary>
	public bool CastBooster (SpellKind spellKind)
	{
		if (GetBoosterCount (spellKind) == 0) {
			return false;
		}
		
		switch (spellKind) {
		case SpellKind.AddMoves:
			The.gameLogic.BoosterAddMoves (5);
			break;
		case SpellKind.AdditionalBall:
			The.gameLogic.BoosterAddBall ();
			break;

		case SpellKind.SuperAim:
			The.gameLogic.BoosterAddSuperAim ();
			break;
		
		case SpellKind.ExplosiveBall:
			The.gameLogic.BoosterAddExplosiveBall ();
			break;
		
		default:
			Debug.LogError ("Unknown booster " + spellKind);
			break;
		}
		
		ModifyBooster (spellKind, -1);
		The.gameLogic.OnUsedBooster ();
		return true;
	}

	/// <summary>
	/// Reads the count through GetBoosterCount, which creates a missing entry, and stores the sum
	/// as it is: 2 with i = -1 becomes 1. It then refreshes the button and saves locally.
	/// </summary>
	internal void ModifyBooster (SpellKind spellKind, int i)
	{
		int prevBoosters = GetBoosterCount (spellKind);
		Boosters [spellKind] = (pint)(prevBoosters + i);
		BoosterButton.UpdateBoosterButton (spellKind);
		Saves.SaveProgress ();
	}

	public void BuyBooster (SpellKind spellKind, int i)
	{
		ModifyBooster (spellKind, i);
	}

	public int GetBoosterCount (SpellKind spellKind)
	{
		if (!Boosters.ContainsKey (spellKind)) {
			// The entry must exist before ModifyBooster runs, because ModifyBooster calls
			// GetBoosterCount again. Without this line the two methods would call each other
			// forever.
			Boosters [spellKind] = (pint)0;
			ModifyBooster (spellKind, 0);
		}
		
		return Boosters [spellKind];
	}

	#endregion

	#region Spell

	/// <summary>
	/// In training every spell is available. Otherwise the level requirement comes from the setup
	/// for the highest unlocked campaign, and a spell missing from that setup logs an error and
	/// returns false. If the unlocked level index is below the requirement, it returns false. Only
	/// after both checks does it ask game logic.
	/// </summary>
	public bool IsSpellAvailable (SpellKind spell)
	{
		if (The.gameKind == GameKind.Training) {
			return true;
		}
		
		CampaignLevelIndex maxUnlockedLevelIndex = GetMaxUnlockedLevelAndCampaign ();
		
		int spellLevelRequirement;
		if (!SpellSetup.AvailableSpells [maxUnlockedLevelIndex.campaign].TryGetValue (spell, out spellLevelRequirement)) {
			Debug.LogError ("No spell " + spell);
			return false;
		}
		
		if ((int)maxUnlockedLevelIndex.levelIndex < spellLevelRequirement) {
			return false;
		}
		
		return The.gameLogic.IsSpellAvailable (spell); // support
	}

	public bool CanCastNow (SpellKind spell)
	{
		// GetBoosterCount may create a zero entry and trigger a save.
		return IsSpellAvailable (spell) && GetBoosterCount (spell) > 0;
	}

	#endregion

	public static Progress CreateDefaultSave ()
	{
		Debug.Log ("CreateDefaultSave");
		return new Progress ();
	}

	public void Check ()
	{
	}

	public bool IsBetterThan (Progress otherProgress)
	{
		// Compares only levels with a positive score, and a tie returns false.
		return GetTotalLevelsCount () > otherProgress.GetTotalLevelsCount ();
	}

	public bool CanSkipMap ()
	{
		// True only when no campaign has any level entry, even one with zero score.
		return GetTotalCompletedLevelsCount () == 0;
	}

	public int GetMaxUnlockedLevel(Campaign c)
	{
		// Returns the raw stored value, which can be 0, without the minimum of 1 that
		// GetMaxUnlockedLevelAndCampaign applies.
		var campaignProgress = GetCampaignProgress (c);
		var maxUnlockedLevelIndex = campaignProgress.maxUnlockedLevelIndex;
		return maxUnlockedLevelIndex;
	}
}
