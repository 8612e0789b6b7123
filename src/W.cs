using Boomlagoon.JSON;

/// <summary>
/// One resource of the server's wealth answer: type is a WealthType name, balance the server's
/// amount, and secondsTillNext the seconds until the server's next income of it (lives).
/// </summary>
public class W : RequestDecoder<W>
{
    public string type;
    public int balance;
    public float secondsTillNext;

    public W() { }

    public static W Deserialize(string s)
    {
        return W.DeserializeJson(Boomlagoon.JSON.JsonObject.Parse(s));
    }

    public static W DeserializeJson(JsonObject source)
    {
        if (source == null) return null;
        return new W()
        {
            type = Utils.DecodeEncodedNonAsciiCharacters(source.GetString("type")),
            balance = (int)source.GetLong("balance"),
            secondsTillNext = (float)source.GetNumber("secondsTillNext")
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
            { "_t", (JSONValue)"W" },
            { "type", (JSONValue)Utils.EncodeNonAsciiCharacters(this.type) },
            { "balance", (JSONValue)((long)this.balance) },
            { "secondsTillNext", (JSONValue)((double)this.secondsTillNext) },
        };
    }

    public override string ToString()
    {
        return string.Format("Type: {0}, Balance: {1}, SecondsTillNext: {2}", type, balance, secondsTillNext);
    }
}
