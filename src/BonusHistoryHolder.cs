/*
 * Map from bonus name to BonusHistory, created lazily by AddHistory and by DeserializeJson when a
 * "histories" object is present. ChainedBonus.Process reads it through GetHistory. The JSON nests
 * each history under its name inside "histories", and a null map is written without that key, so
 * it comes back null.
 */
using Boomlagoon.JSON;

public class BonusHistoryHolder
{
    /// <summary>
    /// Stays null until the first AddHistory or a deserialization that finds "histories"; readers
    /// have to allow for that.
    /// </summary>
    public DictionaryFixed<string, BonusHistory> histories;

    public BonusHistoryHolder()
    {
    } 

    public void AddHistory(string name, BonusHistory history)
    {
        if (histories == null)
        {
            histories = new DictionaryFixed<string, BonusHistory>();
        }
        histories[name] = history;
    }

    public BonusHistory GetHistory(string name)
    {
        if (histories == null)
        {
            // Before any history exists every name answers null; otherwise the out value of
            // TryGetValue is returned whether or not the name was found.
            return null;
        }
        BonusHistory history;
        histories.TryGetValue(name, out history);
        return history;
    }

    public static BonusHistoryHolder Deserialize(string s)
    {
        return BonusHistoryHolder.DeserializeJson(Boomlagoon.JSON.JsonObject.Parse(s));
    }

    public static BonusHistoryHolder DeserializeJson(JsonObject source)
    {
        if (source == null) return null;
        BonusHistoryHolder bonusHistoryHolder = new BonusHistoryHolder();
        var histories = source.GetObject("histories");
        if (histories != null)
        {
            bonusHistoryHolder.histories = new DictionaryFixed<string, BonusHistory>();
            foreach (var item in histories)
            {
                string key = item.Key;
                // Each value is read through its Obj, so each entry is expected to be a JSON
                // object.
                BonusHistory temp = BonusHistory.DeserializeJson(item.Value.Obj);
                bonusHistoryHolder.histories.Add(key, temp);
            }
        }
        return bonusHistoryHolder;
    }

    public string Serialize()
    {
        return SerializeJson().ToString();
    }

    public JsonObject SerializeJson()
    {
        JsonObject jsonObject = new JsonObject();
        jsonObject.Add("_t", (JSONValue)"BonusHistoryHolder");
        if (this.histories != null)
        {
            JsonObject historiesJson = new JsonObject();
            foreach (var pair in this.histories)
            {
                if (historiesJson != null)
                {
                    historiesJson.Add(pair.Key.ToString(), pair.Value.SerializeJson());
                }
            }
            jsonObject.Add("histories", historiesJson);
        }
        return jsonObject;
    }
}
