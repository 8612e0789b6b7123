/*
 * Packs one of the partner's friends as a JSON object and reads it back; its url is the same as
 * SyncFriendsRequest's, the request it is sent inside. Serialize turns SerializeJson into text,
 * and Deserialize parses text and hands the object to DeserializeJson.
 */
using Boomlagoon.JSON;

/// <summary>
/// One of the partner's friends, sent as an item of SyncFriendsRequest (never on its own). data is
/// the partner's extra data about the friend, written only when set.
/// </summary>
public class SyncFriend : AbstractRequest
{
    public string uid;
    public string name;
    public string photo;
    public string lastName;
    public string data;

    public SyncFriend() { }

    /// <summary>
    /// data defaults to null, so a caller with no extra data about the friend can pass four values
    /// and the data key is then not written.
    /// </summary>
    public SyncFriend(string uid, string name, string photo, string lastName, string data = null)
    {
        this.uid = uid;
        this.name = name;
        this.photo = photo;
        this.lastName = lastName;
        this.data = data;
    }

    public override string url
    {
        get
        {
            return "integration/syncFriends";
        }
    }

    public static SyncFriend Deserialize(string s)
    {
        return SyncFriend.DeserializeJson(Boomlagoon.JSON.JsonObject.Parse(s));
    }

    public static SyncFriend DeserializeJson(JsonObject source)
    {
        // A null object gives null instead of a friend with empty fields.
        if (source == null) return null;
        return new SyncFriend()
        {
            uid = source.GetString("uid"),
            name = source.GetString("name"),
            photo = source.GetString("photo"),
            lastName = source.GetString("lastName"),
            data = source.GetString("data")
        };
    }

    public override string Serialize()
    {
        return SerializeJson().ToString();
    }

    public JsonObject SerializeJson()
    {
        JsonObject jsonObject = new JsonObject()
        {
            { "_t", (JSONValue)"SyncFriend" },
            { "uid", (JSONValue)this.uid },
            { "name", (JSONValue)this.name },
            { "photo", (JSONValue)this.photo },
            { "lastName", (JSONValue)this.lastName },
        };
        // uid, name, photo and lastName are added even when null, but a null data is left out of
        // the object.
        if (this.data != null)
        {
            jsonObject.Add("data", (JSONValue)this.data);
        }
        return jsonObject;
    }
}
