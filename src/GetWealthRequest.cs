/*
 * Field-less request to "wealth/info" whose JSON carries only the "_t" tag. CreateWealthRequest
 * passes a new instance through Server.WrapRequest and returns what that gives back.
 */
using Boomlagoon.JSON;

public class GetWealthRequest : AbstractRequest
{

    public GetWealthRequest(){
    }

    public static GetWealthRequest Deserialize(string s)
    {
        return GetWealthRequest.DeserializeJson(Boomlagoon.JSON.JsonObject.Parse(s));
    }

    public static GetWealthRequest DeserializeJson(JsonObject source)
    {
        // Nothing is read from the object, so any non-null JSON gives an equal empty request.
        if (source == null) return null;
        GetWealthRequest getWealthRequest = new GetWealthRequest();
        return getWealthRequest;
    }

    public override string Serialize()
    {
        return SerializeJson().ToString();
    }

    public JsonObject SerializeJson()
    {
        return new JsonObject()
        {
            { "_t", (JSONValue)"GetWealthRequest" },
        };
    }

    public override string url
    {
        get
        {
            return "wealth/info";
        }
    }

    public static AbstractRequest CreateWealthRequest()
    {
        var request = new GetWealthRequest();

        return Server.WrapRequest(request);
    }
}
