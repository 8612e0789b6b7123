using System.Collections.Generic;
using Boomlagoon.JSON;

/// <summary>
/// The last uploads of this device's saves, kept in the prefs under "saveTransactions", so a
/// server save whose answer was lost can still be recognised as our own.
/// </summary>
public class SaveTransactions : RequestDecoder<SaveTransactions>
{
    const string PrefsKey = "saveTransactions";
    const int MaxTransactions = 20;

    public List<SaveTransaction> transactions = new List<SaveTransaction>();

    public SaveTransactions() { }

    /// <summary>
    /// Reads the uploads kept in the prefs; none on the first run.
    /// </summary>
    public static SaveTransactions Create()
    {
        return IntegrationUtils.ReadPrefs(PrefsKey, SaveTransactions.Deserialize);
    }

    /// <summary>
    /// True when hash is the hash of a save this device uploaded.
    /// </summary>
    public bool HasHash(string hash)
    {
        if (string.IsNullOrEmpty(hash))
        {
            return false;
        }
        foreach (var transaction in transactions)
        {
            if (transaction.LocalSaveHash == hash)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Records an upload before it is sent; only the last MaxTransactions are kept.
    /// </summary>
    public void StartTransaction(SaveTransaction transaction)
    {
        transactions.Add(transaction);
        if (transactions.Count > MaxTransactions)
        {
            transactions.RemoveRange(0, transactions.Count - MaxTransactions);
        }
        IntegrationUtils.SaveToPrefs(PrefsKey, this);
    }

    /// <summary>
    /// Empty or unreadable text gives an empty list.
    /// </summary>
    public static SaveTransactions Deserialize(string s)
    {
        SaveTransactions saveTransactions = SaveTransactions.DeserializeJson(Boomlagoon.JSON.JsonObject.Parse(s));
        if (saveTransactions == null)
        {
            saveTransactions = new SaveTransactions();
        }
        return saveTransactions;
    }

    public static SaveTransactions DeserializeJson(JsonObject source)
    {
        if (source == null) return null;
        SaveTransactions saveTransactions = new SaveTransactions();
        var transactions = source.GetArray("transactions");
        if (transactions != null)
        {
            foreach (var transaction in transactions)
            {
                SaveTransaction temp = SaveTransaction.DeserializeJson(transaction.Obj);
                if (temp != null)
                {
                    saveTransactions.transactions.Add(temp);
                }
            }
        }
        return saveTransactions;
    }

    public override string Serialize()
    {
        return SerializeJson().ToString();
    }

    public JsonObject SerializeJson()
    {
        JSONArray transactionArray = new JSONArray();
        foreach (var transaction in this.transactions)
        {
            transactionArray.Add(transaction.SerializeJson());
        }
        return new JsonObject()
        {
            { "_t", (JSONValue)"SaveTransactions" },
            { "transactions", transactionArray },
        };
    }
}
