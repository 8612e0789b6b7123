/*
 * Pair of a partner uid and its source name, stored as JSON tagged "AuthorizationInfo" and read
 * back by DeserializeJson; GetPartnerKind maps the source name to a PartnerKind.
 */
using Boomlagoon.JSON;
using System;

public class AuthorizationInfo : RequestDecoder<AuthorizationInfo>
{
    public string uid;
    public string source;

    public AuthorizationInfo(string uid, string source)
    {
        this.uid = uid;
        this.source = source;
    }

    public AuthorizationInfo()
    {
    }

    public PartnerKind GetPartnerKind()
    {
        // Only these three exact, case-sensitive names map; any other value, null included, falls
        // through to the exception below, so "google" throws.
        switch (source)
        {
            case "FACEBOOK":
                return PartnerKind.Facebook;
            case "GOOGLE":
                return PartnerKind.GooglePlus;
            case "ODNOKLASSNIKI_RU":
                return PartnerKind.Ok;
        }

        throw new NotImplementedException();
    }

    public static AuthorizationInfo Deserialize(string s)
    {
        return AuthorizationInfo.DeserializeJson(Boomlagoon.JSON.JsonObject.Parse(s));
    }

    public static AuthorizationInfo DeserializeJson(JsonObject source)
    {
        // A null JSON object gives null, not an instance with empty fields.
        if (source == null) return null;
        return new AuthorizationInfo()
        {
            uid = source.GetString("uid"),
            source = source.GetString("source")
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
            { "_t", (JSONValue)"AuthorizationInfo" },
            { "uid", (JSONValue)this.uid },
            { "source", (JSONValue)this.source },
        };
    }
}
