using Boomlagoon.JSON;

/// <summary>
/// Signs in with a Facebook user; data is the Base64 of the user's profile JSON.
/// </summary>
public class FbAuthRequest : AuthRequest
{
    public string data;

    public FbAuthRequest(string uid, string authMethod, string data, string game)
        : base(uid, authMethod)
    {
        this.data = data;
        this.game = game;
    }

    public override string Serialize()
    {
        return SerializeJson().ToString();
    }

    /// <summary>
    /// The AuthRequest fields, with this class's tag and the profile data.
    /// </summary>
    public new JsonObject SerializeJson()
    {
        JsonObject jsonObject = base.SerializeJson();
        jsonObject["_t"] = (JSONValue)"FbAuthRequest";
        jsonObject.Add("data", (JSONValue)data);
        return jsonObject;
    }
}
