/*
 * Holds a level's best score and failure count and round-trips them through a JSON object tagged
 * "_t": "LevelProgress". Each field is bracketed by PintHelper.PushMemberName and PopMemberName so
 * that, when nested under CampaignProgress, the names extend its levelProgress and level-index
 * path.
 */
using UnityEngine;
using Boomlagoon.JSON;

public class LevelProgress
{
	public int MaxScores;
	public int TimesFailed;

	public LevelProgress() { }

	public LevelProgress(int maxScores)
	{
        MaxScores = maxScores;
    }

	public static LevelProgress Deserialize(string s)
	{
		return DeserializeJson(JsonObject.Parse(s));
	}

	public static LevelProgress DeserializeJson(JsonObject source)
	{
		if (source == null)
		{
			return null;
		}
		LevelProgress result = new LevelProgress();

        PintHelper.PushMemberName("MaxScores");
        // The stored long is narrowed to int.
        result.MaxScores = (int)source.GetLong("MaxScores");
        PintHelper.PopMemberName();

        PintHelper.PushMemberName("TimesFailed");
        result.TimesFailed = (int)source.GetLong("TimesFailed");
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
		jsonObject.Add("_t", "LevelProgress");

        PintHelper.PushMemberName("MaxScores");
        jsonObject.Add("MaxScores", MaxScores);
        PintHelper.PopMemberName();

        PintHelper.PushMemberName("TimesFailed");
        jsonObject.Add("TimesFailed", TimesFailed);
        PintHelper.PopMemberName();
        
        return jsonObject;

	}
}
