using Boomlagoon.JSON;

/// <summary>
/// Uploads a save. currentSaveHash is the hash of data; lastSaveHash is the server save it follows,
/// and the server refuses the upload with NewerSaveExists when its newest save is another one.
/// The answer is the stored save's SaveLogInfo.
/// </summary>
public class SaveProgressRequest : AbstractRequest
{
    public string data;
    public string desc;
    public string currentSaveHash;
    public string lastSaveHash;
    public int format;

    public SaveProgressRequest() { }

    public override string url
    {
        get
        {
            return "save/save";
        }
    }

    public static SaveProgressRequest Deserialize(string s)
    {
        return SaveProgressRequest.DeserializeJson(Boomlagoon.JSON.JsonObject.Parse(s));
    }

    public static SaveProgressRequest DeserializeJson(JsonObject source)
    {
        if (source == null) return null;
        return new SaveProgressRequest()
        {
            data = source.GetString("data"),
            desc = source.GetString("desc"),
            currentSaveHash = source.GetString("currentSaveHash"),
            lastSaveHash = source.GetString("lastSaveHash"),
            format = (int)source.GetLong("format")
        };
    }

    public override string Serialize()
    {
        return SerializeJson().ToString();
    }

    public JsonObject SerializeJson()
    {
        return new JsonObject()
        {
            { "_t", (JSONValue)"SaveProgressRequest" },
            { "data", (JSONValue)this.data },
            { "desc", (JSONValue)this.desc },
            { "currentSaveHash", (JSONValue)this.currentSaveHash },
            { "lastSaveHash", (JSONValue)this.lastSaveHash },
            { "format", (JSONValue)((long)this.format) },
        };
    }

    /// <summary>
    /// Leaves the save itself out so the request can be logged.
    /// </summary>
    public override string ToString()
    {
        return string.Format(
            "SaveProgressRequest: {0}, CurrentSaveHash: {1}, LastSaveHash: {2}, Format: {3}",
            desc,
            currentSaveHash,
            lastSaveHash,
            format);
    }
}
