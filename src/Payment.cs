/*
 * Converts the payment link between server JSON and an object. Serialize writes the "_t" type tag
 * alongside externalLink, while DeserializeJson reads only externalLink.
 */
using Boomlagoon.JSON;

/// <summary>
/// The server's answer to InitPayment: the partner's page where the player pays.
/// </summary>
public class Payment : RequestDecoder<Payment>
{
    public string externalLink;

    public Payment() { }

    public override string ToString()
    {
        return "Payment: " + externalLink;
    }

    public static Payment Deserialize(string s)
    {
        return Payment.DeserializeJson(Boomlagoon.JSON.JsonObject.Parse(s));
    }

    public static Payment DeserializeJson(JsonObject source)
    {
        // A null object from the parse yields null instead of a Payment, so callers must check the
        // result.
        if (source == null) return null;
        return new Payment()
        {
            externalLink = source.GetString("externalLink")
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
            { "_t", (JSONValue)"Payment" },
            { "externalLink", (JSONValue)this.externalLink },
        };
    }
}
