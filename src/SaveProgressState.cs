using Boomlagoon.JSON;

/// <summary>
/// Hashes of the last local save and of the last server save known to follow it; kept in the
/// prefs under "saveInfo".
/// </summary>
public class SaveProgressState : RequestDecoder<SaveProgressState>
{
    public string localSaveHash;
    public string remoteSaveHash;

    public SaveProgressState() { }

    public override string ToString()
    {
        return string.Format("LocalSaveHash: {0}, RemoteSaveHash: {1}", localSaveHash, remoteSaveHash);
    }

    /// <summary>
    /// Empty or unreadable text gives a new state with no hashes, as on the first run.
    /// </summary>
    public static SaveProgressState Deserialize(string s)
    {
        SaveProgressState state = SaveProgressState.DeserializeJson(Boomlagoon.JSON.JsonObject.Parse(s));
        if (state == null)
        {
            state = new SaveProgressState();
        }
        return state;
    }

    public static SaveProgressState DeserializeJson(JsonObject source)
    {
        if (source == null) return null;
        return new SaveProgressState()
        {
            localSaveHash = source.GetString("localSaveHash"),
            remoteSaveHash = source.GetString("remoteSaveHash")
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
            { "_t", (JSONValue)"SaveProgressState" },
            { "localSaveHash", (JSONValue)this.localSaveHash },
            { "remoteSaveHash", (JSONValue)this.remoteSaveHash },
        };
    }
}
