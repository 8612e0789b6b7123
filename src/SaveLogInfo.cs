/*
 * Record with a description, a save hash, a createdAt number and a format number, round-tripped
 * through JSON tagged "SaveLogInfo" and printed by ToString.
 */
using Boomlagoon.JSON;

public class SaveLogInfo : RequestDecoder<SaveLogInfo>
{
    public string description;
    public string saveHash;
    public long createdAt;
    public int format;

    public SaveLogInfo() { }

    public static SaveLogInfo Deserialize(string s)
    {
        return SaveLogInfo.DeserializeJson(Boomlagoon.JSON.JsonObject.Parse(s));
    }

    public static SaveLogInfo DeserializeJson(JsonObject source)
    {
        // A null JSON object gives null.
        if (source == null) return null;
        // createdAt is kept as the full long, while format is narrowed to int, mirroring the
        // widening to long in SerializeJson; a format past the int range wraps.
        return new SaveLogInfo()
        {
            description = source.GetString("description"),
            saveHash = source.GetString("saveHash"),
            createdAt = source.GetLong("createdAt"),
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
            { "_t", (JSONValue)"SaveLogInfo" },
            { "description", (JSONValue)this.description },
            { "saveHash", (JSONValue)this.saveHash },
            { "createdAt", (JSONValue)this.createdAt },
            { "format", (JSONValue)((long)this.format) },
        };
    }

    /// <summary>
    /// Prints createdAt as its raw number, not as a date.
    /// </summary>
    public override string ToString()
    {
        return string.Format(
            "Description: {0}, SaveHash: {1}, CreatedAt: {2}, Format: {3}",
            description,
            saveHash,
            createdAt,
            format);
    }
}
