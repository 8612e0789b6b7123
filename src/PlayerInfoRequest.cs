using Boomlagoon.JSON;

/// <summary>
/// Asks for the signed-in player's own profile; the body is the tag alone.
/// </summary>
public class PlayerInfoRequest : AbstractRequest
{
    public PlayerInfoRequest() { }

    public override string url
    {
        get
        {
            return "integration/playerInfo";
        }
    }

    public override string Serialize()
    {
        return SerializeJson().ToString();
    }

    public JsonObject SerializeJson()
    {
        return new JsonObject()
        {
            { "_t", (JSONValue)"PlayerInfoRequest" },
        };
    }

    public static AbstractRequest GetPlayerInfoRequest()
    {
        var request = new PlayerInfoRequest();
        return Server.WrapRequest(request);
    }
}
