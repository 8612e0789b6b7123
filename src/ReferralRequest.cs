/*
 * Request to "integration/referral" with one uid, round-tripped through JSON tagged
 * "ReferralRequest". ReportReferer wraps a new request with Server.WrapRequest, and
 * ReportRefererRequest posts that through Server.SendPostRequest.
 */
using Boomlagoon.JSON;

public class ReferralRequest : AbstractRequest
{
    public string uid;

    public ReferralRequest() { }

    public ReferralRequest(string uid)
    {
        this.uid = uid;
    }

    public static ReferralRequest Deserialize(string s)
    {
        return ReferralRequest.DeserializeJson(Boomlagoon.JSON.JsonObject.Parse(s));
    }

    public static ReferralRequest DeserializeJson(JsonObject source)
    {
        // A null JSON object gives null.
        if (source == null) return null;
        return new ReferralRequest()
        {
            uid = source.GetString("uid")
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
            { "_t", (JSONValue)"ReferralRequest" },
            { "uid", (JSONValue)uid},
        };
    }

    public override string url
    {
        get
        {
            return "integration/referral";
        }
    }

    public static AbstractRequest ReportReferer(string uid)
    {
        var request = new ReferralRequest(uid);
        return Server.WrapRequest(request);
    }

    public static void ReportRefererRequest(string referer)
    {
        // The callback does nothing, so whatever the post returns is ignored and the caller learns
        // nothing of the outcome.
        Server.SendPostRequest(ReportReferer(referer), (request) =>
        {
        });
    }
}
