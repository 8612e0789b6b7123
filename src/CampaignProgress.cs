/*
 * Tracks campaign state as per-level progress keyed by level index plus the highest unlocked level
 * index, and round-trips it through a JSON object tagged "_t": "CampaignProgress". Every field
 * read or write is bracketed by PintHelper.PushMemberName and PopMemberName, so nested names form
 * a path while maxUnlockedLevelIndex goes through pint.Parse and EncryptForSave. Pushes and pops
 * must stay paired in the same order on both sides.
 */
using System.Collections.Generic;
using System.Linq;
using Boomlagoon.JSON;
using System;

public class CampaignProgress
{
	public DictionaryFixed<int, LevelProgress> levelProgress = new DictionaryFixed<int, LevelProgress>();
	/// <summary>
	/// Only ever raised by UnlockLevel and CompleteLevel, which take the maximum, so it never moves
	/// down during play.
	/// </summary>
	public pint maxUnlockedLevelIndex = 0;

    public static CampaignProgress Deserialize(string s)
	{
		return DeserializeJson(JsonObject.Parse(s));
	}

    public static CampaignProgress DeserializeJson(JsonObject source)
	{
		if (source == null)
		{
			return null;
		}
		CampaignProgress result = new CampaignProgress();

        PintHelper.PushMemberName("levelProgress");
        JsonObject progressObject = source.GetObject("levelProgress");
		if (progressObject != null)
		{
			result.levelProgress = new DictionaryFixed<int, LevelProgress>();

			foreach (KeyValuePair<string, JSONValue> kv in progressObject)
			{
				int intKey;
				
				// Keys may carry a leading '+', which is stripped. A key that still fails to parse
				// leaves intKey at 0, so such an entry is filed under level 0.
				Int32.TryParse(kv.Key.TrimStart('+'), out intKey);
                // Pushed inside the levelProgress scope, so the level's own fields are named under
                // both levelProgress and the level index.
                PintHelper.PushMemberName(intKey.ToString());
                LevelProgress lp = LevelProgress.DeserializeJson(kv.Value.Obj);

                PintHelper.PopMemberName();
                result.levelProgress.Add(intKey, lp);
			}
		}
        PintHelper.PopMemberName();

        PintHelper.PushMemberName("maxUnlockedLevelIndex");
        // Must be read with pint.Parse because the value was written by EncryptForSave, not as a
        // plain number.
        result.maxUnlockedLevelIndex = pint.Parse(source.GetValue("maxUnlockedLevelIndex"));
        PintHelper.PopMemberName();

        return result;
	}

	public string Serialize()
	{
		return SerializeJson().ToString();
	}

	public JsonObject SerializeJson()
	{
        JsonObject jsonObject = new JsonObject();
        jsonObject.Add("_t", "CampaignProgress");

        PintHelper.PushMemberName("levelProgress");
		if (levelProgress != null)
		{
			JsonObject obj = new JsonObject();
            foreach (var kv in levelProgress)
			{
                PintHelper.PushMemberName(kv.Key.ToString());
                if (obj != null)
                {
                    obj.Add(kv.Key.ToString(), kv.Value.SerializeJson());
                }
                PintHelper.PopMemberName();
            }

            jsonObject.Add("levelProgress", obj);
		}
        PintHelper.PopMemberName();

        PintHelper.PushMemberName("maxUnlockedLevelIndex");
        jsonObject.Add("maxUnlockedLevelIndex", maxUnlockedLevelIndex.EncryptForSave());
        PintHelper.PopMemberName();
        return jsonObject;
	}

    public void UnlockLevel(int index)
    {
        // Never lowers the index. For example, with 5 unlocked, UnlockLevel(3) keeps 5.
        maxUnlockedLevelIndex = UnityEngine.Mathf.Max((int)maxUnlockedLevelIndex, (int)index);
    }

    /// <summary>
    /// Lazily creates and stores a zero-score entry for an unseen level, so the returned object is
    /// the live one and changes to it are serialized.
    /// </summary>
    public LevelProgress GetLevelProgress(int index)
    {
		LevelProgress result;
        if (levelProgress.TryGetValue(index, out result))
        {
            return result;
		}
		result = new LevelProgress(0);
		
        levelProgress[index] = result;
        return result;
    }

    public void CompleteLevel(int index)
    {
        // Completing a level unlocks the next one. With 3 unlocked, CompleteLevel(5) gives 6, and
        // CompleteLevel(1) keeps 3.
        maxUnlockedLevelIndex = UnityEngine.Mathf.Max((int)maxUnlockedLevelIndex, index + 1);
    }
}
