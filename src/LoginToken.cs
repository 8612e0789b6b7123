/*
 * Holds a login token, a data string, optional bonuses and a giftAfter value, read from and
 * written to JSON tagged "LoginToken"; each bonus goes through BonusResponse's own JSON methods.
 */
using Boomlagoon.JSON;
using System.Collections.Generic;

public class LoginToken : RequestDecoder<LoginToken>
{
    public string loginToken;
    public string data;
    /// <summary>
    /// Null when the JSON had no "bonuses" array, and then left out when serialized, so absence
    /// survives a round trip; an empty array gives an empty list instead.
    /// </summary>
    public List<BonusResponse> bonuses;
    public long giftAfter;

    public LoginToken() {}

    public override string ToString()
    {
        return string.Format(
            "LoginToken: {0}, Data: {1}, GiftAfter: {2}",
            loginToken,
            data,
            giftAfter);
    }

    public static LoginToken Deserialize(string s)
    {
        return LoginToken.DeserializeJson(Boomlagoon.JSON.JsonObject.Parse(s));
    }

    public static LoginToken DeserializeJson(JsonObject source)
    {
        if (source == null) return null;
        LoginToken loginToken = new LoginToken();
        loginToken.loginToken = source.GetString("loginToken");
        loginToken.data = source.GetString("data");
        var bonuses = source.GetArray("bonuses");
        if (bonuses != null)
        {
            loginToken.bonuses = new List<BonusResponse>();
            foreach (var bonus in bonuses)
            {
                // Each array element is read through its Obj and decoded on its own, so a bad enum
                // inside one bonus falls back to defaults without affecting the rest.
                BonusResponse temp = BonusResponse.DeserializeJson(bonus.Obj);
                loginToken.bonuses.Add(temp);
            }
        }
        // giftAfter is kept as a long and written back unchanged.
        loginToken.giftAfter = source.GetLong("giftAfter");
        return loginToken;
    }

    public override string Serialize()
    {
        return SerializeJson().ToString();
    }

    public JsonObject SerializeJson()
    {
        JsonObject jsonObject =  new JsonObject();
        jsonObject.Add("_t", (JSONValue)"LoginToken");
        jsonObject.Add("loginToken", (JSONValue)this.loginToken);
        jsonObject.Add("data", (JSONValue)this.data);
        if (this.bonuses != null)
        {
            JSONArray bonusArray = new JSONArray();
            foreach (var bonus in this.bonuses)
            {
                if (bonusArray != null)
                {
                    bonusArray.Add(bonus.SerializeJson());
                }
            }
            jsonObject.Add("bonuses", bonusArray);
        }
        jsonObject.Add("giftAfter", (JSONValue)this.giftAfter);
        return jsonObject;
    
    }
}
