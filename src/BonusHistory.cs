/*
 * Per-bonus usage record holding the last use time, a chained-use count and a one-time flag,
 * written to and read from JSON tagged "BonusHistory".
 */
using Boomlagoon.JSON;
using System;

public class BonusHistory
{
    /// <summary>
    /// MinValue stands for never used; it is also what stays when the stored date is missing or
    /// fails to parse.
    /// </summary>
    public DateTime lastUsed = DateTime.MinValue;
    public int chainedUse;
    public bool oneTimeAllowed;

    public BonusHistory()
    {
    }

    public BonusHistory(DateTime lastUsed, int chainedUse)
    {
        this.lastUsed = lastUsed;
        this.chainedUse = chainedUse;
    }

    public static BonusHistory Deserialize(string s)
    {
        return BonusHistory.DeserializeJson(Boomlagoon.JSON.JsonObject.Parse(s));
    }

    public static BonusHistory DeserializeJson(JsonObject source)
    {
        if (source == null) return null;
        BonusHistory bonusHistory = new BonusHistory();
        // A missing or empty "lastUsed" leaves the MinValue default rather than throwing.
        if (string.IsNullOrEmpty(source.GetString("lastUsed")) == false)
        {
            try
            {
                // Parsed in the invariant culture, as ToString writes it, so the text reads the same
                // on a device of any culture.
                bonusHistory.lastUsed = System.DateTime.Parse(source.GetString("lastUsed"), System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (FormatException)
            {
                UnityEngine.Debug.Log("Wrong date format: " + source.GetString("lastUsed"));
            }
        }
        // The JSON number is read as a long and narrowed to int, mirroring the widening in
        // SerializeJson; the cast is unchecked, so a value past the int range wraps.
        bonusHistory.chainedUse = (int)source.GetLong("chainedUse");
        bonusHistory.oneTimeAllowed = source.GetBoolean("oneTimeAllowed");
        return bonusHistory;
    }

    public string Serialize()
    {
        return SerializeJson().ToString();
    }

    public JsonObject SerializeJson()
    {
        return new JsonObject()
        {
            { "_t", (JSONValue)"BonusHistory" },
            { "lastUsed", (JSONValue)this.lastUsed.ToString(System.Globalization.CultureInfo.InvariantCulture) },
            { "chainedUse", (JSONValue)((long)this.chainedUse) },
            { "oneTimeAllowed", (JSONValue)this.oneTimeAllowed },
        };
    }
}
