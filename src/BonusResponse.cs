/*
 * Describes one granted bonus reward: its bonus and reward types, amount, bonus name and, for
 * chained bonuses, the day. GetAsBonusResponse builds one from a Bonus by asking it for its
 * reward, and ChainedBonus and OneTimeBonus add the result to Auth.loginData.bonuses. Enum fields
 * are written as their names through Utils.EncodeNonAsciiCharacters and read back through the
 * matching decoder, with fallbacks when a name is empty or unknown.
 */
using Boomlagoon.JSON;

public class BonusResponse : RequestDecoder<BonusResponse>
{
    public BonusType bonusType;
    public RewardType rewardType;
    public bool completed;
    public int amount;
    public string name;
    public int day;

    public BonusResponse(Bonus bonus, Reward reward)
    {
        this.amount = reward.amount;
        this.bonusType = bonus.bonusType;
        // A response built from a bonus is always marked completed; only deserialization can give
        // false.
        this.completed = true;
        this.name = bonus.bonusId;
        this.rewardType = reward.rewardType;
    }

    /// <summary>
    /// Delegates to the two-argument form and then sets day; without this overload day stays 0.
    /// </summary>
    public BonusResponse(Bonus bonus, Reward reward, int day)
        : this(bonus, reward)
    {
        this.day = day;
    }

    public BonusResponse()
    {
    }

    public override string ToString()
    {
        return string.Format(
            "BonusType: {0}, RewardType: {1}, Completed: {2}, Amount: {3}, Name: {4}, Day: {5}",
            this.bonusType,
            this.rewardType,
            this.completed,
            this.amount,
            this.name,
            this.day);
    }

    public static BonusResponse GetAsBonusResponse(Bonus bonus)
    {
        Reward reward = bonus.GetReward();
        // Throws for bonuses whose parameterless GetReward returns null, such as ChainedBonus,
        // which must go through the day overload instead.
        if (reward == null) throw new System.NotImplementedException("Bonus" + bonus.bonusId + " cannot be converted to BonusResponse");
        return new BonusResponse(bonus, reward);
    }

    public static BonusResponse GetAsBonusResponse(Bonus bonus, int day)
    {
        Reward reward = bonus.GetReward(day);
        // VipBonus returns null here and so throws; OneTimeBonus throws from GetReward(int) itself
        // before this check.
        if (reward == null) throw new System.NotImplementedException("Bonus" + bonus.bonusId + " cannot be converted to BonusResponse");
        return new BonusResponse(bonus, reward, day);
    }

    public static BonusResponse Deserialize(string s)
    {
        return BonusResponse.DeserializeJson(Boomlagoon.JSON.JsonObject.Parse(s));
    }

    public static BonusResponse DeserializeJson(JsonObject source)
    {
        if (source == null) return null;
        BonusResponse bonusResponse = new BonusResponse();
        // Default kept when the name is empty or fails to parse; Enum.Parse here is
        // case-sensitive, so "per_day" would log an error and leave PER_DAY.
        bonusResponse.bonusType = BonusType.PER_DAY;
        try
        {
		    string enumString = Utils.DecodeEncodedNonAsciiCharacters(source.GetString("bonusType"));
		    if (enumString != string.Empty)
		    {
		        bonusResponse.bonusType = ((BonusType)System.Enum.Parse(typeof(BonusType), enumString));
		    }

        }
        catch (System.Exception ex)
        {
            UnityEngine.Debug.LogError("Enum parse error " + ex);
        }
        // Same pattern for the reward type, with RUBIES as the fallback.
        bonusResponse.rewardType = RewardType.RUBIES;
        try
        {
		    string enumString = Utils.DecodeEncodedNonAsciiCharacters(source.GetString("rewardType"));
		    if (enumString != string.Empty)
		    {
		        bonusResponse.rewardType = ((RewardType)System.Enum.Parse(typeof(RewardType), enumString));
		    }

        }
        catch (System.Exception ex)
        {
            UnityEngine.Debug.LogError("Enum parse error " + ex);
        }
        bonusResponse.completed = source.GetBoolean("completed");
        bonusResponse.amount = (int)source.GetLong("amount");
        bonusResponse.name = source.GetString("name");
        bonusResponse.day = (int)source.GetLong("day");
        return bonusResponse;
    }

    public override string Serialize()
    {
        return SerializeJson().ToString();
    }

    public JsonObject SerializeJson()
    {
        return new JsonObject()
        {
            { "_t", (JSONValue)"BonusResponse" },
            { "bonusType", (JSONValue)Utils.EncodeNonAsciiCharacters(this.bonusType.ToString()) },
            { "rewardType", (JSONValue)Utils.EncodeNonAsciiCharacters(this.rewardType.ToString()) },
            { "completed", (JSONValue)this.completed },
            { "amount", (JSONValue)((long)this.amount) },
            { "name", (JSONValue)this.name},
            { "day", (JSONValue)((long)this.day) },
        };
    }
}
