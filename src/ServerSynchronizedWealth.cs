/*
 * Player wealth store keyed by WealthType, holding resource amounts as pint values, a set of
 * enchants and the time of the last heart increase. Reads and changes go through Fits, Consume,
 * Get, Set, AddLocally and the enchant methods, with LIVES capped at RubySetup.MaxLives by Set and
 * AddLocally. JSON reading and writing bracket every member with matching
 * PintHelper.PushMemberName and PopMemberName calls, nesting each resource key inside "Resources";
 * resource values are written through EncryptForSave and read through pint.Parse.
 */
using Boomlagoon.JSON;
using System;
using System.Collections.Generic;
using UnityEngine;

public class ServerSynchronizedWealth : RequestDecoder<ServerSynchronizedWealth>, PlayerWealth
{
    public DictionaryFixed<WealthType, pint> Resources;
    public DateTime lastHeartIncrease;

    /// <summary>
    /// Set up by the field initializer rather than the constructor, so a JSON without "enchants"
    /// still yields an empty set.
    /// </summary>
    public HashSet<WealthType> enchants = new HashSet<WealthType>();

    public ServerSynchronizedWealth()
    {
        Resources = new DictionaryFixed<WealthType, pint>();
        // Defaults for a fresh instance: 55 rubies, full lives and the current UTC time;
        // DeserializeJson starts from these, so they survive only for members missing from the
        // JSON.
        Resources[WealthType.RUBIES] = 55;
        Resources[WealthType.LIVES] = RubySetup.MaxLives;
        lastHeartIncrease = System.DateTime.UtcNow;
    }

    public static ServerSynchronizedWealth Deserialize(string s)
    {
        return ServerSynchronizedWealth.DeserializeJson(Boomlagoon.JSON.JsonObject.Parse(s));
    }

    public static ServerSynchronizedWealth DeserializeJson(JsonObject source)
    {
        if (source == null) return null;
        ServerSynchronizedWealth serverSynchronizedWealth = new ServerSynchronizedWealth();
        PintHelper.PushMemberName("Resources");
        var Resources = source.GetObject("Resources");
        if (Resources != null)
        {
            // A present "Resources" object replaces the default dictionary wholly, so a resource
            // absent from it is absent afterwards, not left at its default.
            serverSynchronizedWealth.Resources = new DictionaryFixed<WealthType, pint>();
            foreach (var item in Resources)
            {
                // An unparsable key is passed over; an empty one falls back to RUBIES.
                WealthType key = WealthType.RUBIES;
                try
                {
			        string enumString = Utils.DecodeEncodedNonAsciiCharacters(item.Key);
			        if (enumString != string.Empty)
			        {
			            key = ((WealthType)System.Enum.Parse(typeof(WealthType), enumString));
			        }

                }
                catch (System.Exception ex)
                {
                    UnityEngine.Debug.LogError("Enum parse error " + ex);
                    continue;
                }
                // The key's name is pushed inside "Resources", so pint.Parse runs with both names
                // pushed, and it is popped before the next key.
                PintHelper.PushMemberName(key.ToString());
                pint temp = pint.Parse(item.Value); 
                PintHelper.PopMemberName();
                serverSynchronizedWealth.Resources.Add(key, temp);
            }
        }
        PintHelper.PopMemberName();
        PintHelper.PushMemberName("enchants");
        var enchants = source.GetArray("enchants");
        if (enchants != null)
        {
            serverSynchronizedWealth.enchants = new HashSet<WealthType>();
            foreach (var item in enchants)
            {
                // Enchant names follow the resource-key rule: an empty string becomes RUBIES and
                // an unknown name is logged and skipped; duplicates collapse in the set.
                WealthType enchant = WealthType.RUBIES;
                try
                {
			        string enumString = Utils.DecodeEncodedNonAsciiCharacters(item.Str);
			        if (enumString != string.Empty)
			        {
			            enchant = ((WealthType)System.Enum.Parse(typeof(WealthType), enumString));
			        }

                }
                catch (System.Exception ex)
                {
                    UnityEngine.Debug.LogError("Enum parse error " + ex);
                    continue;
                }
                serverSynchronizedWealth.enchants.Add(enchant);
            }
        }
        PintHelper.PopMemberName();
        PintHelper.PushMemberName("lastHeartIncrease");
        // Both spellings of the heart timestamp are read into the same field; when both are
        // present and valid, the capitalised one, read second, wins.
        if (string.IsNullOrEmpty(source.GetString("lastHeartIncrease")) == false)
        {
            try
            {
                // A missing or unparsable value keeps the constructor's UtcNow.
                serverSynchronizedWealth.lastHeartIncrease = System.DateTime.Parse(source.GetString("lastHeartIncrease"), System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (FormatException)
            {
                UnityEngine.Debug.Log("Wrong date format: " + source.GetString("lastHeartIncrease"));
            }
        }
        PintHelper.PopMemberName();
        PintHelper.PushMemberName("LastHeartIncrease");
        if (string.IsNullOrEmpty(source.GetString("LastHeartIncrease")) == false)
        {
            try
            {
                serverSynchronizedWealth.LastHeartIncrease = System.DateTime.Parse(source.GetString("LastHeartIncrease"), System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (FormatException)
            {
                UnityEngine.Debug.Log("Wrong date format: " + source.GetString("LastHeartIncrease"));
            }
        }
        PintHelper.PopMemberName();
        return serverSynchronizedWealth;
    }

    public override string Serialize()
    {
        return SerializeJson().ToString();
    }

    public JsonObject SerializeJson()
    {
        JsonObject jsonObject = new JsonObject();
        jsonObject.Add("_t", (JSONValue)"ServerSynchronizedWealth");
        PintHelper.PushMemberName("Resources");
        if (this.Resources != null)
        {
            JsonObject resourcesJson = new JsonObject();
            foreach (var pair in this.Resources)
            {
                PintHelper.PushMemberName(pair.Key.ToString());
                // Each value goes out as what EncryptForSave returns, with the key's name pushed
                // for the call; DeserializeJson turns it back with pint.Parse.
                resourcesJson.Add(pair.Key.ToString(), pair.Value.EncryptForSave());
                PintHelper.PopMemberName();
            }
            jsonObject.Add("Resources", resourcesJson);
        }
        PintHelper.PopMemberName();
        PintHelper.PushMemberName("enchants");
        if (this.enchants != null)
        {
            JSONArray enchantsJson = new JSONArray();
            foreach (var enchant in this.enchants)
            {

                enchantsJson.Add(enchant.ToString());
            }
            jsonObject.Add("enchants", enchantsJson);
        }
        PintHelper.PopMemberName();
        PintHelper.PushMemberName("lastHeartIncrease");
        jsonObject.Add("lastHeartIncrease", (JSONValue)this.lastHeartIncrease.ToString(System.Globalization.CultureInfo.InvariantCulture));
        PintHelper.PopMemberName();
        PintHelper.PushMemberName("LastHeartIncrease");
        // Writes the same time under both spellings, so either reader finds it.
        jsonObject.Add("LastHeartIncrease", (JSONValue)this.LastHeartIncrease.ToString(System.Globalization.CultureInfo.InvariantCulture));
        PintHelper.PopMemberName();
        return jsonObject;
    }

    public bool Fits(WealthType resourceType, int value)
    {
        // A resource with no entry never fits, even for a value of 0.
        if (!Resources.ContainsKey(resourceType) || Resources[resourceType] < value)
            return false;
        return true;
    }

    public bool Consume(WealthType resourceType, int value, TransactionType type)
    {
        if (!Resources.ContainsKey(resourceType) || Resources[resourceType] < value)
            return false;

        // Subtracts only after the same check as Fits, so an amount larger than the stored one
        // leaves it unchanged and returns false.
        Resources[resourceType] = Resources[resourceType] - value;
        return true;
    }

    public int Get(WealthType resourceType)
    {
        pint value;
        // An absent resource reads as 0, although Fits and Consume treat it as not enough.
        if (Resources.TryGetValue(resourceType, out value))
            return value;
        return 0;
    }

    public void Set(WealthType resourceType, int amount)
    {
        // Only an upper cap is applied: if MaxLives were 5, Set(LIVES, 8) stores 5; other types
        // are stored as given.
        if (resourceType == WealthType.LIVES)
            amount = Mathf.Min(RubySetup.MaxLives, amount);
        Resources[resourceType] = amount;
    }

    public bool HasEnchant(WealthType itemType)
    {
        return enchants.Contains(itemType);
    }

    public void GiveEnchant(WealthType itemType)
    {
        enchants.Add(itemType);
        // Giving an enchant also sets its resource amount to 1, and RemoveEnchant drops both the
        // set entry and the amount.
        Resources[itemType] = 1;
    }

    public void RemoveEnchant(WealthType itemType)
    {
        Resources.Remove(itemType);
        enchants.Remove(itemType);
    }

    public DateTime LastHeartIncrease
    {
        get { return lastHeartIncrease; }
        set {lastHeartIncrease = value;}
    }

    public void AddLocally(WealthType resourceType, int amount, TransactionType txType, DateTime when)
    {
        // A missing resource starts at 0 before adding, so AddLocally(RUBIES, 10, ...) with no
        // rubies entry stores 10.
        if (!Resources.ContainsKey(resourceType))
            Resources.Add(resourceType, 0);
        int newValue = Resources[resourceType] + amount;
        if (resourceType == WealthType.LIVES)
        {
            // The cap applies after the sum: if MaxLives were 5 and lives are 4, adding 3 stores
            // 5.
            newValue = Mathf.Min(RubySetup.MaxLives, newValue);
        }
        Resources[resourceType] = newValue;
    }
}
