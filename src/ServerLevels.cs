using Boomlagoon.JSON;
using UnityEngine;

/// <summary>
/// Publishes levels made in the editor to the server. sending is true while a level is on its way;
/// error holds the code of the last failed publish, empty otherwise.
/// </summary>
public static class ServerLevels
{
    public static bool sending;
    public static string error = string.Empty;

    /// <summary>
    /// One level at a time: a call while sending does nothing. The level is packed as for a save.
    /// </summary>
    public static void Publish(LevelConfig level)
    {
        if (sending || level == null)
        {
            return;
        }
        level.BeforeSave();
        var request = Server.WrapRequest(new PublishLevelRequest(level.Serialize()));
        sending = true;
        error = string.Empty;
        Server.SendPostRequest(request, (www) =>
        {
            sending = false;
            try
            {
                www.DecodeResponse<string>((text) => { return text; });
                Debug.Log("Level published: " + level.id);
            }
            catch (ErrorException e)
            {
                Debug.Log("Level publish failed: " + e);
                error = e.error;
            }
        });
    }
}

/// <summary>
/// Carries a level in the JSON the editor saves, under "level".
/// </summary>
public class PublishLevelRequest : AbstractRequest
{
    public string level;

    public PublishLevelRequest() { }

    public PublishLevelRequest(string level)
    {
        this.level = level;
    }

    public override string url
    {
        get
        {
            return "levels/publish";
        }
    }

    public static PublishLevelRequest Deserialize(string s)
    {
        return PublishLevelRequest.DeserializeJson(Boomlagoon.JSON.JsonObject.Parse(s));
    }

    public static PublishLevelRequest DeserializeJson(JsonObject source)
    {
        if (source == null) return null;
        JsonObject level = source.GetObject("level");
        return new PublishLevelRequest()
        {
            level = level == null ? null : level.ToString()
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
            { "_t", (JSONValue)"PublishLevelRequest" },
            { "level", new JSONValue(JsonObject.Parse(level)) },
        };
    }
}
