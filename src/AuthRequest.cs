/*
 * Request for the "account/" endpoint whose last path part is authMethod; the two argument
 * constructors read login and password from PlayerPrefs and the game id from GlobalSetup. It
 * round-trips uid, email, password and game through JSON tagged "AuthRequest", while authMethod
 * stays out of the JSON, so a deserialized instance has a null authMethod.
 */
using Boomlagoon.JSON;
using UnityEngine;

public class AuthRequest : AbstractRequest
{
    public string uid;
    public string email;
    public string password;
    private readonly string authMethod;
    public string game;

    public AuthRequest(string anUid)
    {
        email = PlayerPrefs.GetString("login");
        password = PlayerPrefs.GetString("password");
        uid = anUid;
        game = GlobalSetup.gameId;
    }

    public AuthRequest(string anUid, string authMethod)
    {
        email = PlayerPrefs.GetString("login");
        password = PlayerPrefs.GetString("password");
        uid = anUid;
        this.authMethod = authMethod;
        game = GlobalSetup.gameId;
    }

    public AuthRequest()
    {
    }

    public override string url
    {
        get
        {
            // Concatenating a null authMethod gives just "account/", as for instances built by the
            // parameterless constructor or by DeserializeJson.
            return "account/" + authMethod;
        }
    }

    public override string ToString()
    {
        return string.Format(
            "Uid: {0}, Email: {1}, AuthType: {2}",
            uid,
            email,
            authMethod);
    }

    public static AuthRequest Deserialize(string s)
    {
        return AuthRequest.DeserializeJson(Boomlagoon.JSON.JsonObject.Parse(s));
    }

    public static AuthRequest DeserializeJson(JsonObject source)
    {
        // A null JSON object yields a null request rather than an empty one.
        if (source == null) return null;
        return new AuthRequest()
        {
            uid = source.GetString("uid"),
            email = source.GetString("email"),
            password = source.GetString("password"),
            game = source.GetString("game")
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
            { "_t", (JSONValue)"AuthRequest" },
            { "uid", (JSONValue)this.uid },
            { "email", (JSONValue)this.email },
            { "password", (JSONValue)this.password },
            { "game", (JSONValue)this.game },
        };
    }
}
