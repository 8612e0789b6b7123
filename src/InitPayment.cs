/*
 * Request to the "payment" endpoint carrying a source, a type and the language, round-tripped
 * through JSON tagged "InitPayment".
 */
using Boomlagoon.JSON;

public class InitPayment : AbstractRequest
{
    public string type;
    public string source;
    public string lang;

    public InitPayment() { }

    /// <summary>
    /// Takes lang from Localization.language at construction time, so a later language change is
    /// not reflected; type is left null by both constructors and is only filled by DeserializeJson
    /// or direct assignment.
    /// </summary>
    public InitPayment(string source)
    {
        this.source = source;
        this.lang = Localization.language;
    }

    public static InitPayment Deserialize(string s)
    {
        return InitPayment.DeserializeJson(Boomlagoon.JSON.JsonObject.Parse(s));
    }

    public static InitPayment DeserializeJson(JsonObject source)
    {
        if (source == null) return null;
        return new InitPayment()
        {
            type = source.GetString("type"),
            source = source.GetString("source"),
            lang = source.GetString("lang")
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
            { "_t", (JSONValue)"InitPayment" },
            { "type", (JSONValue)type },
            { "source", (JSONValue)this.source },
            { "lang", (JSONValue)lang },
        };
    }

    public override string url
    {
        get
        {
            return "payment";
        }
    }
}
