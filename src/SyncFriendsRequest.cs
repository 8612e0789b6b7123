using Boomlagoon.JSON;

/// <summary>
/// Makes the partner's friends who play the game the player's friends on the server; the friends go
/// as the items of Server.SendPostRequestArray and the answer is a GetFriendsResponse. partner names
/// the network the friends' uids belong to.
/// </summary>
public class SyncFriendsRequest : AbstractRequest
{
    public string partner;

    public SyncFriendsRequest() { }

    public override string url
    {
        get
        {
            return "integration/syncFriends";
        }
    }

    public static SyncFriendsRequest Deserialize(string s)
    {
        return SyncFriendsRequest.DeserializeJson(Boomlagoon.JSON.JsonObject.Parse(s));
    }

    public static SyncFriendsRequest DeserializeJson(JsonObject source)
    {
        if (source == null) return null;
        return new SyncFriendsRequest()
        {
            partner = source.GetString("partner")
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
            { "_t", (JSONValue)"SyncFriendsRequest" },
            { "partner", (JSONValue)this.partner },
        };
    }

    /// <summary>
    /// Without a partner the current payment service's partner is used.
    /// </summary>
    public static AbstractRequest CreateSyncFriendsRequest(string partner = null)
    {
        var request = new SyncFriendsRequest();
        request.partner = partner;
        if (request.partner == null && The.paymentService != null)
        {
            request.partner = The.paymentService.GetPartnerName();
        }
        return Server.WrapRequest(request);
    }
}
