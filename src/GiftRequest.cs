/*
 * Describes a gift action sent to "integration/gift": target uids, a GiftType, a gift id and
 * free-form data. GetGiftRequest builds it from FriendInfo objects and returns it through
 * Server.WrapRequest. Serialization writes the type as its enum name passed through
 * Utils.EncodeNonAsciiCharacters, and DeserializeJson reverses that with the matching decode
 * before parsing.
 */
using System.Collections.Generic;
using Boomlagoon.JSON;

/// <summary>
/// Sends a gift of the given type to friends, or answers a received gift (ACCEPT, REJECT) by its
/// id.
/// </summary>
public class GiftRequest : AbstractRequest
{
    public List<string> uids;
    public GiftType type;
    public string id;
    public string data;

    public GiftRequest() { }

    public override string url
    {
        get
        {
            return "integration/gift";
        }
    }

    public static GiftRequest Deserialize(string s)
    {
        return GiftRequest.DeserializeJson(Boomlagoon.JSON.JsonObject.Parse(s));
    }

    public static GiftRequest DeserializeJson(JsonObject source)
    {
        if (source == null) return null;
        GiftRequest giftRequest = new GiftRequest();
        // After reading, uids is always a list, empty when the array is absent; GetFriendsResponse
        // leaves its list null in that case.
        giftRequest.uids = new List<string>();
        var uids = source.GetArray("uids");
        if (uids != null)
        {
            foreach (var uid in uids)
            {
                giftRequest.uids.Add(uid.Str);
            }
        }
        // The decoded text must be a GiftType name; Enum.Parse throws for any other, and nothing
        // here catches it.
        giftRequest.type = (GiftType)System.Enum.Parse(typeof(GiftType), Utils.DecodeEncodedNonAsciiCharacters(source.GetString("type")));
        giftRequest.id = source.GetString("id");
        giftRequest.data = source.GetString("data");
        return giftRequest;
    }

    public override string Serialize()
    {
        return SerializeJson().ToString();
    }

    public JsonObject SerializeJson()
    {
        JSONArray uidArray = new JSONArray();
        // A null uids list is written as an empty array, which reads back as an empty list.
        if (this.uids != null)
        {
            foreach (var uid in this.uids)
            {
                uidArray.Add((JSONValue)uid);
            }
        }
        return new JsonObject()
        {
            { "_t", (JSONValue)"GiftRequest" },
            { "uids", uidArray },
            { "type", (JSONValue)Utils.EncodeNonAsciiCharacters(this.type.ToString()) },
            { "id", (JSONValue)this.id },
            { "data", (JSONValue)this.data },
        };
    }

    /// <summary>
    /// id is empty for a new gift; friends without a uid are left out.
    /// </summary>
    public static AbstractRequest GetGiftRequest(List<FriendInfo> friends, GiftType type, string id, string data = "")
    {
        var request = new GiftRequest();
        request.uids = new List<string>();
        if (friends != null)
        {
            foreach (var friend in friends)
            {
                // Null entries and friends with a null or empty uid are skipped; from A, null, and
                // B with an empty uid, only A's uid is sent.
                if (friend != null && !string.IsNullOrEmpty(friend.uid))
                {
                    request.uids.Add(friend.uid);
                }
            }
        }
        request.type = type;
        request.id = id;
        request.data = data;
        return Server.WrapRequest(request);
    }
}
