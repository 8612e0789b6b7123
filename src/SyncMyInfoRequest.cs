/*
 * Sends the player's own profile as JSON. SerializeJson writes each field under its own name
 * together with a "_t" entry naming the type, and DeserializeJson reads the same keys back;
 * Serialize and Deserialize convert between these objects and text.
 */
using Boomlagoon.JSON;

/// <summary>
/// Sends the player's own profile from the partner (name, photo, gender, age, language) to the
/// server, so friends see it.
/// </summary>
public class SyncMyInfoRequest : AbstractRequest
{
    public string name;
    public string photo;
    public string gender;
    /// <summary>
    /// age is an int here but is written to the JSON as a long; DeserializeJson casts it back to
    /// int, so a stored value outside the int range would not come back unchanged.
    /// </summary>
    public int age;
    public string lang;

    public SyncMyInfoRequest() { }

    public SyncMyInfoRequest(string name, string photo, string gender, int age, string lang)
    {
        this.name = name;
        this.photo = photo;
        this.gender = gender;
        this.age = age;
        this.lang = lang;
    }

    public override string url
    {
        get
        {
            return "integration/syncMyInfo";
        }
    }

    public static SyncMyInfoRequest Deserialize(string s)
    {
        return SyncMyInfoRequest.DeserializeJson(Boomlagoon.JSON.JsonObject.Parse(s));
    }

    public static SyncMyInfoRequest DeserializeJson(JsonObject source)
    {
        // A null object gives null instead of a request with empty fields.
        if (source == null) return null;
        return new SyncMyInfoRequest()
        {
            name = source.GetString("name"),
            photo = source.GetString("photo"),
            gender = source.GetString("gender"),
            age = (int)source.GetLong("age"),
            lang = source.GetString("lang")
        };
    }

    public override string Serialize()
    {
        return SerializeJson().ToString();
    }

    public JsonObject SerializeJson()
    {
        // All five fields are written even when null, unlike SyncFriend, which leaves out a null
        // data.
        return new JsonObject()
        {
            { "_t", (JSONValue)"SyncMyInfoRequest" },
            { "name", (JSONValue)this.name },
            { "photo", (JSONValue)this.photo },
            { "gender", (JSONValue)this.gender },
            { "age", (JSONValue)((long)this.age) },
            { "lang", (JSONValue)this.lang },
        };
    }
}
