/*
 * Converts a friend's extra data between the server's JSON and objects. DeserializeJson fills the
 * fields and the nested campaigns from a parsed JsonObject, and SerializeJson writes them back in
 * the same shape under the "_t" tag "FriendInfoResponse". Campaign names go through
 * Utils.DecodeEncodedNonAsciiCharacters on the way in and Utils.EncodeNonAsciiCharacters on the
 * way out, so the two must stay paired. Counts are written as long and read back with GetLong cast
 * to int.
 */
using System;
using System.Collections.Generic;
using Boomlagoon.JSON;

/// <summary>
/// A friend's additional data. campaigns is written as an object keyed by campaign name, each
/// holding lastLevel and the levelScores object keyed by level index, e.g.
/// {"FirstCampaign":{"lastLevel":7,"levelScores":{"1":120,"7":80}}}.
/// </summary>
public class FriendInfoResponse : RequestDecoder<FriendInfoResponse>
{
    public string name;
    public string lastName;
    public bool online;
    public int livesAmount;
    public int rating;
    /// <summary>
    /// Null when the source had no campaigns object; an empty campaigns object still gives a
    /// LevelsStatus with an empty levels dictionary.
    /// </summary>
    public LevelsStatus campaigns;

    public FriendInfoResponse() {}

    public override string ToString()
    {
        return string.Format(
            "FriendInfoResponse: {0} {1}, Online: {2}, Lives: {3}, Rating: {4}",
            name,
            lastName,
            online,
            livesAmount,
            rating);
    }

    public static FriendInfoResponse Deserialize(string s)
    {
        return FriendInfoResponse.DeserializeJson(Boomlagoon.JSON.JsonObject.Parse(s));
    }

    /// <summary>
    /// campaigns stays null when absent; an unknown campaign name is logged and skipped.
    /// </summary>
    public static FriendInfoResponse DeserializeJson(JsonObject source)
    {
        if (source == null) return null;
        FriendInfoResponse friendInfoResponse = new FriendInfoResponse();
        friendInfoResponse.name = source.GetString("name");
        friendInfoResponse.lastName = source.GetString("lastName");
        friendInfoResponse.online = source.GetBoolean("online");
        friendInfoResponse.livesAmount = (int)source.GetLong("livesAmount");
        friendInfoResponse.rating = (int)source.GetLong("rating");
        JsonObject campaigns = source.GetObject("campaigns");
        if (campaigns != null)
        {
            friendInfoResponse.campaigns = new LevelsStatus();
            friendInfoResponse.campaigns.levels = new DictionaryFixed<Campaign, CampaignInfo>();
            foreach (var pair in campaigns)
            {
                Campaign campaign;
                try
                {
                    // The key is decoded before Enum.Parse, which is case-sensitive and throws on
                    // a name outside Campaign; the catch turns that into a logged skip, so one bad
                    // campaign does not lose the others.
                    campaign = (Campaign)Enum.Parse(typeof(Campaign), Utils.DecodeEncodedNonAsciiCharacters(pair.Key));
                }
                catch (Exception ex)
                {
                    UnityEngine.Debug.LogError("Enum parse error " + ex);
                    continue;
                }
                // A value that is not an object is skipped. So is a second key that parses to a
                // campaign already added, which can happen because Enum.Parse also accepts
                // numbers; without the ContainsKey check the Add below would throw.
                if (pair.Value.Obj == null || friendInfoResponse.campaigns.levels.ContainsKey(campaign))
                {
                    continue;
                }
                CampaignInfo campaignInfo = new CampaignInfo();
                campaignInfo.lastLevel = (int)pair.Value.Obj.GetLong("lastLevel");
                campaignInfo.levelScores = new DictionaryFixed<int, int>();
                JsonObject levelScores = pair.Value.Obj.GetObject("levelScores");
                if (levelScores != null)
                {
                    foreach (var score in levelScores)
                    {
                        int levelIndex;
                        // Keys must parse as int: {"1":120,"x":5} keeps only 1 → 120. A later "01"
                        // maps to index 1 as well and is dropped, so the first value read wins.
                        if (int.TryParse(score.Key, out levelIndex) && !campaignInfo.levelScores.ContainsKey(levelIndex))
                        {
                            campaignInfo.levelScores.Add(levelIndex, (int)score.Value.Long);
                        }
                    }
                }
                friendInfoResponse.campaigns.levels.Add(campaign, campaignInfo);
            }
        }
        return friendInfoResponse;
    }

    public override string Serialize()
    {
        return SerializeJson().ToString();
    }

    public JsonObject SerializeJson()
    {
        JsonObject jsonObject = new JsonObject();
        jsonObject.Add("_t", (JSONValue)"FriendInfoResponse");
        jsonObject.Add("name", (JSONValue)this.name);
        jsonObject.Add("lastName", (JSONValue)this.lastName);
        jsonObject.Add("online", (JSONValue)this.online);
        jsonObject.Add("livesAmount", (JSONValue)((long)this.livesAmount));
        jsonObject.Add("rating", (JSONValue)((long)this.rating));
        // Both null checks let an object whose campaigns or levels is unset serialize without a
        // campaigns key, which DeserializeJson reads back as null campaigns.
        if (this.campaigns != null && this.campaigns.levels != null)
        {
            JsonObject campaignsJson = new JsonObject();
            foreach (KeyValuePair<Campaign, CampaignInfo> pair in this.campaigns.levels)
            {
                // A null CampaignInfo has nothing to write, so that campaign is left out of the
                // output.
                if (pair.Value == null)
                {
                    continue;
                }
                JsonObject levelScoresJson = new JsonObject();
                if (pair.Value.levelScores != null)
                {
                    foreach (KeyValuePair<int, int> score in pair.Value.levelScores)
                    {
                        // Level indexes become string keys, the form the int.TryParse in
                        // DeserializeJson reads back.
                        levelScoresJson.Add(score.Key.ToString(), (JSONValue)((long)score.Value));
                    }
                }
                // Encoding the enum name mirrors the decode in DeserializeJson, so a written key
                // parses back to the same campaign.
                campaignsJson.Add(Utils.EncodeNonAsciiCharacters(pair.Key.ToString()), new JsonObject()
                {
                    { "lastLevel", (JSONValue)((long)pair.Value.lastLevel) },
                    { "levelScores", levelScoresJson },
                });
            }
            jsonObject.Add("campaigns", campaignsJson);
        }
        return jsonObject;
    }
}
