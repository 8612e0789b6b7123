/*
 * Carries a friend's uid and partner to the "integration/getFriendInfo" endpoint and converts that
 * pair to and from JSON. GetGetFriendInfoRequest builds the request and returns whatever
 * Server.WrapRequest makes of it.
 */
using Boomlagoon.JSON;

/// <summary>
/// Asks for one friend's additional data; the friend is found by uid within the partner's users.
/// </summary>
public class GetFriendInfoRequest : AbstractRequest
{
    public string uid;
    public string partner;

    public GetFriendInfoRequest() { }

    public GetFriendInfoRequest(string uid, string partner)
    {
        this.uid = uid;
        this.partner = partner;
    }

    public override string url
    {
        get
        {
            return "integration/getFriendInfo";
        }
    }

    public static GetFriendInfoRequest Deserialize(string s)
    {
        return GetFriendInfoRequest.DeserializeJson(Boomlagoon.JSON.JsonObject.Parse(s));
    }

    public static GetFriendInfoRequest DeserializeJson(JsonObject source)
    {
        // A null source gives null rather than a request with empty fields.
        if (source == null) return null;
        return new GetFriendInfoRequest()
        {
            uid = source.GetString("uid"),
            partner = source.GetString("partner")
        };
    }

    public override string Serialize()
    {
        return SerializeJson().ToString();
    }

    public JsonObject SerializeJson()
    {
        // The "_t" key holds the class name. DeserializeJson ignores it and reads only uid and
        // partner, so a round trip keeps both fields.
        return new JsonObject()
        {
            { "_t", (JSONValue)"GetFriendInfoRequest" },
            { "uid", (JSONValue)this.uid },
            { "partner", (JSONValue)this.partner },
        };
    }

    public static AbstractRequest GetGetFriendInfoRequest(string uid, string partner)
    {
        var request = new GetFriendInfoRequest(uid, partner);
        return Server.WrapRequest(request);
    }
}
