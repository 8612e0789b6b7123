/*
 * Converts the ping answer between JSON and objects, handing each bonus and gift entry to
 * BonusResponse and GiftResponse. The two directions mirror each other: a null list is written as
 * an absent key, and sl is always written and read, as a long narrowed to int. ToString counts a
 * null list as 0.
 */
using Boomlagoon.JSON;
using System.Collections.Generic;

/// <summary>
/// The server's answer to a ping: bonuses and gifts that arrived since the last ping, and the
/// statistics level (sl, 0 when the server sends none).
/// </summary>
public class PingResponse : RequestDecoder<PingResponse>
{
    public List<BonusResponse> bonuses;
    public List<GiftResponse> gifts;
    public int sl;

    public PingResponse() {}

    public override string ToString()
    {
        return string.Format(
            "PingResponse: bonuses {0}, gifts {1}, sl {2}",
            bonuses == null ? 0 : bonuses.Count,
            gifts == null ? 0 : gifts.Count,
            sl);
    }

    public static PingResponse Deserialize(string s)
    {
        return PingResponse.DeserializeJson(Boomlagoon.JSON.JsonObject.Parse(s));
    }

    /// <summary>
    /// bonuses and gifts stay null when their arrays are absent.
    /// </summary>
    public static PingResponse DeserializeJson(JsonObject source)
    {
        if (source == null) return null;
        PingResponse pingResponse = new PingResponse();
        // An array that is present but empty gives an empty list rather than null, so callers can
        // tell an empty answer from a missing key.
        var bonuses = source.GetArray("bonuses");
        if (bonuses != null)
        {
            pingResponse.bonuses = new List<BonusResponse>();
            foreach (var bonus in bonuses)
            {
                pingResponse.bonuses.Add(BonusResponse.DeserializeJson(bonus.Obj));
            }
        }
        var gifts = source.GetArray("gifts");
        if (gifts != null)
        {
            pingResponse.gifts = new List<GiftResponse>();
            foreach (var gift in gifts)
            {
                pingResponse.gifts.Add(GiftResponse.DeserializeJson(gift.Obj));
            }
        }
        // The unchecked cast keeps only the low 32 bits of a larger value; for example, 4294967297
        // becomes 1.
        pingResponse.sl = (int)source.GetLong("sl");
        return pingResponse;
    }

    public override string Serialize()
    {
        return SerializeJson().ToString();
    }

    public JsonObject SerializeJson()
    {
        JsonObject jsonObject = new JsonObject();
        jsonObject.Add("_t", (JSONValue)"PingResponse");
        // A list is written only when it is non-null, so an empty list produces an empty array and
        // reads back as empty.
        if (this.bonuses != null)
        {
            JSONArray bonusArray = new JSONArray();
            foreach (var bonus in this.bonuses)
            {
                bonusArray.Add(bonus.SerializeJson());
            }
            jsonObject.Add("bonuses", bonusArray);
        }
        if (this.gifts != null)
        {
            JSONArray giftArray = new JSONArray();
            foreach (var gift in this.gifts)
            {
                giftArray.Add(gift.SerializeJson());
            }
            jsonObject.Add("gifts", giftArray);
        }
        // Widened to long to match DeserializeJson, which reads it with GetLong.
        jsonObject.Add("sl", (JSONValue)((long)this.sl));
        return jsonObject;
    }
}
