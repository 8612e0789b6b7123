using System;
using Boomlagoon.JSON;

/// <summary>
/// Reports one change of the player's wealth to the server: amount is the signed change (negative
/// for a consume), balance the player's amount after it as the game knows it, time the moment of
/// the change in Unix milliseconds. The server answers the resource's new state as a W, or the
/// error "NotEnoughWealth" when the change would take its balance below zero.
/// </summary>
public class WealthTransactionRequest : AbstractRequest
{
    public WealthType type;
    public int amount;
    public int balance;
    public TransactionType txType;
    public long time;

    /// <summary>
    /// Called once the server has accepted the change; not saved with the transaction.
    /// </summary>
    internal Action onReported;

    public WealthTransactionRequest() { }

    public WealthTransactionRequest(WealthType type, int amount, int balance, TransactionType txType, DateTime when)
    {
        this.type = type;
        this.amount = amount;
        this.balance = balance;
        this.txType = txType;
        this.time = Notifications.TimeMillis(when);
    }

    public static WealthTransactionRequest Deserialize(string s)
    {
        return WealthTransactionRequest.DeserializeJson(Boomlagoon.JSON.JsonObject.Parse(s));
    }

    public static WealthTransactionRequest DeserializeJson(JsonObject source)
    {
        if (source == null) return null;
        WealthTransactionRequest request = new WealthTransactionRequest();
        try
        {
            string enumString = Utils.DecodeEncodedNonAsciiCharacters(source.GetString("type"));
            if (enumString != string.Empty)
            {
                request.type = ((WealthType)System.Enum.Parse(typeof(WealthType), enumString));
            }
        }
        catch (System.Exception ex)
        {
            UnityEngine.Debug.LogError("Enum parse error " + ex);
        }
        request.amount = (int)source.GetLong("amount");
        request.balance = (int)source.GetLong("balance");
        try
        {
            string enumString = Utils.DecodeEncodedNonAsciiCharacters(source.GetString("txType"));
            if (enumString != string.Empty)
            {
                request.txType = ((TransactionType)System.Enum.Parse(typeof(TransactionType), enumString));
            }
        }
        catch (System.Exception ex)
        {
            UnityEngine.Debug.LogError("Enum parse error " + ex);
        }
        request.time = source.GetLong("time");
        return request;
    }

    public override string Serialize()
    {
        return SerializeJson().ToString();
    }

    public JsonObject SerializeJson()
    {
        return new JsonObject()
        {
            { "_t", (JSONValue)"WealthTransactionRequest" },
            { "type", (JSONValue)Utils.EncodeNonAsciiCharacters(this.type.ToString()) },
            { "amount", (JSONValue)((long)this.amount) },
            { "balance", (JSONValue)((long)this.balance) },
            { "txType", (JSONValue)Utils.EncodeNonAsciiCharacters(this.txType.ToString()) },
            { "time", (JSONValue)this.time },
        };
    }

    public override string url
    {
        get
        {
            return "wealth/transaction";
        }
    }

    public override string ToString()
    {
        return string.Format("{0} {1} of {2} (balance {3})", txType, amount, type, balance);
    }
}
