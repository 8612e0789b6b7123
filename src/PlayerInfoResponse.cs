/*
 * Plain JSON mapping of the player info response, read with GetString and GetLong and written with
 * a "_t" type tag.
 */
using Boomlagoon.JSON;

/// <summary>
/// Plain data holder for a player's nick, photo and rating; ToString is used for logging.
/// </summary>
public class PlayerInfoResponse : RequestDecoder<PlayerInfoResponse>
{
    public string nick;
    public string photo;
    public int rating;

    public PlayerInfoResponse()
    {

    }

    public override string ToString()
    {
        return string.Format("Name: {0}, Photo: {1}, Rating: {2}", nick, photo, rating);
    }

    public static PlayerInfoResponse Deserialize(string s)
    {
        return PlayerInfoResponse.DeserializeJson(Boomlagoon.JSON.JsonObject.Parse(s));
    }

    public static PlayerInfoResponse DeserializeJson(JsonObject source)
    {
        // A null source, for example from a failed parse, yields null instead of an object.
        if (source == null) return null;
        PlayerInfoResponse response = new PlayerInfoResponse();
        response.nick = source.GetString("nick");
        response.photo = source.GetString("photo");
        // Rating is read as a long and narrowed to int.
        response.rating = (int)source.GetLong("rating");
        return response;
    }

    public override string Serialize()
    {
        return SerializeJson().ToString();
    }

    public JsonObject SerializeJson()
    {
        JsonObject jsonObject = new JsonObject();
        // Adds the "_t" type tag ahead of the data fields.
        jsonObject.Add("_t", (JSONValue)"PlayerInfoResponse");
        jsonObject.Add("nick", (JSONValue)this.nick);
        jsonObject.Add("photo", (JSONValue)this.photo);
        jsonObject.Add("rating", (JSONValue)this.rating);
        return jsonObject;
    }
}

/// <summary>
/// Plain holder for a synced friend's uid, name and photo.
/// </summary>
public class SyncFriendsResponse
{
    public string uid;
    public string name;
    public string photo;

    public SyncFriendsResponse()
    {
    }
}
