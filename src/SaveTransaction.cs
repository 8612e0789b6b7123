/*
 * Records one save upload for SaveTransactions, which keeps a list of them and stores it in the
 * prefs by calling DeserializeJson and SerializeJson on each item.
 */
using Boomlagoon.JSON;

/// <summary>
/// One upload of a save: the hash of the save sent, the server save it followed and its
/// description.
/// </summary>
public class SaveTransaction : RequestDecoder<SaveTransaction>
{
    /// <summary>
    /// SaveTransactions.HasHash compares only this field, so it alone decides whether a server save
    /// is recognised as this device's own.
    /// </summary>
    public string LocalSaveHash;
    public string RemoteSaveHash;
    public string LocalDescription;

    public SaveTransaction() { }

    public override string ToString()
    {
        return string.Format("LocalSaveHash: {0}, RemoteSaveHash: {1}, LocalDescription: {2}", LocalSaveHash, RemoteSaveHash, LocalDescription);
    }

    public static SaveTransaction Deserialize(string s)
    {
        return SaveTransaction.DeserializeJson(Boomlagoon.JSON.JsonObject.Parse(s));
    }

    /// <summary>
    /// A null object gives null, and SaveTransactions.DeserializeJson skips it instead of adding
    /// it.
    /// </summary>
    public static SaveTransaction DeserializeJson(JsonObject source)
    {
        if (source == null) return null;
        return new SaveTransaction()
        {
            LocalSaveHash = source.GetString("localSaveHash"),
            RemoteSaveHash = source.GetString("remoteSaveHash"),
            LocalDescription = source.GetString("localDescription")
        };
    }

    public override string Serialize()
    {
        return SerializeJson().ToString();
    }

    /// <summary>
    /// The keys start in lower case, unlike the fields, and must stay equal to those
    /// DeserializeJson reads; "_t" is written but not read back.
    /// </summary>
    public JsonObject SerializeJson()
    {
        return new JsonObject()
        {
            { "_t", (JSONValue)"SaveTransaction" },
            { "localSaveHash", (JSONValue)this.LocalSaveHash },
            { "remoteSaveHash", (JSONValue)this.RemoteSaveHash },
            { "localDescription", (JSONValue)this.LocalDescription },
        };
    }
}
