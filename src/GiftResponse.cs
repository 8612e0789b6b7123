using Boomlagoon.JSON;

/// <summary>
/// A gift or gift request that a friend sent to the player, handed out by the ping. id is what
/// AcceptGiftRequest and RejectGiftRequest send back, uid is the sender.
/// </summary>
public class GiftResponse : RequestDecoder<GiftResponse>
{
    public string id;
    public string uid;
    public GiftType type;
    public string data;

    public GiftResponse() {}

    public override string ToString()
    {
        return string.Format("GiftResponse: {0}, from {1}, type {2}, data {3}", id, uid, type, data);
    }

    public static GiftResponse Deserialize(string s)
    {
        return GiftResponse.DeserializeJson(Boomlagoon.JSON.JsonObject.Parse(s));
    }

    /// <summary>
    /// An unknown or missing type becomes MESSAGE, which gives nothing, and is logged.
    /// </summary>
    public static GiftResponse DeserializeJson(JsonObject source)
    {
        if (source == null) return null;
        GiftResponse giftResponse = new GiftResponse();
        giftResponse.id = source.GetString("id");
        giftResponse.uid = source.GetString("uid");
        giftResponse.data = source.GetString("data");
        giftResponse.type = GiftType.MESSAGE;
        try
        {
            string enumString = source.GetString("type");
            if (!string.IsNullOrEmpty(enumString))
            {
                giftResponse.type = (GiftType)System.Enum.Parse(typeof(GiftType), Utils.DecodeEncodedNonAsciiCharacters(enumString));
            }
        }
        catch (System.Exception ex)
        {
            UnityEngine.Debug.LogError("Enum parse error " + ex);
        }
        return giftResponse;
    }

    public override string Serialize()
    {
        return SerializeJson().ToString();
    }

    public JsonObject SerializeJson()
    {
        return new JsonObject()
        {
            { "_t", (JSONValue)"GiftResponse" },
            { "id", (JSONValue)this.id },
            { "uid", (JSONValue)this.uid },
            { "type", (JSONValue)Utils.EncodeNonAsciiCharacters(this.type.ToString()) },
            { "data", (JSONValue)this.data },
        };
    }
}
