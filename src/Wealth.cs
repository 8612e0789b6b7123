using System;
using System.Collections.Generic;
using Boomlagoon.JSON;
using UnityEngine;

/// <summary>
/// The player's wallet: rubies, lives and enchants kept in a ServerSynchronizedWealth and saved in
/// PlayerPrefs, the income timers (the next life), and the changes not yet reported to the server.
/// Every change goes to the payment service's OnWealthChanged; a change of rubies also calls
/// IntegrationCallbacks.OnRubiesChanged.
/// </summary>
public static class Wealth
{
    const string PrefsKey = "wealth";
    const string TransactionsPrefsKey = "wealthTransactions";

    /// <summary>
    /// Seconds to wait before sending again a transaction that did not reach the server.
    /// </summary>
    const float ReportRetryDelay = 10f;

    public static ServerSynchronizedWealth playerWealth;

    /// <summary>
    /// When the next income of each resource comes, in UTC; only running timers are here.
    /// </summary>
    static DictionaryFixed<WealthType, DateTime> nextIncome = new DictionaryFixed<WealthType, DateTime>();

    /// <summary>
    /// Changes made here and not yet accepted by the server, oldest first; sent one at a time.
    /// Partners that keep wealth locally report nothing.
    /// </summary>
    static List<WealthTransactionRequest> unreportedTransactions = new List<WealthTransactionRequest>();

    static bool reporting;
    static DateTime nextReportTime = DateTime.MinValue;

    /// <summary>
    /// Set by every change; the next CheckCurrentIncome saves the wallet.
    /// </summary>
    static bool changed;

    /// <summary>
    /// Loads the wallet from PlayerPrefs. With none saved this is the first run: a new wallet is
    /// made and the payment service's OnFirstRun sets its starting amounts.
    /// </summary>
    public static void Init()
    {
        nextIncome.Clear();
        reporting = false;
        nextReportTime = DateTime.MinValue;
        unreportedTransactions = ReadTransactions();
        playerWealth = IntegrationUtils.ReadPrefs(PrefsKey, ServerSynchronizedWealth.Deserialize, null, true);
        if (playerWealth == null)
        {
            Debug.Log("Wealth: first run, new wallet");
            playerWealth = new ServerSynchronizedWealth();
            if (The.paymentService != null)
            {
                The.paymentService.OnFirstRun();
            }
            SaveCurrentState();
        }
        Debug.Log("Wealth: rubies " + Get(WealthType.RUBIES) + ", lives " + Get(WealthType.LIVES) + ", unreported transactions " + unreportedTransactions.Count);
    }

    public static int Get(WealthType type)
    {
        if (playerWealth == null)
        {
            return 0;
        }
        return playerWealth.Get(type);
    }

    /// <summary>
    /// Sets the amount as it is (lives capped at RubySetup.MaxLives) without reporting it: used for
    /// the server's balances and the starting amounts.
    /// </summary>
    public static void Set(WealthType type, int amount)
    {
        if (playerWealth == null)
        {
            Debug.LogError("Wealth.Set before Wealth.Init: " + type);
            return;
        }
        int oldValue = Get(type);
        playerWealth.Set(type, amount);
        changed = true;
        int newValue = Get(type);
        if (newValue != oldValue)
        {
            CallChangeCallbacks(type, oldValue, newValue);
        }
    }

    /// <summary>
    /// Adds (or with a negative amount takes) and reports the change to the server.
    /// </summary>
    public static void Add(WealthType type, int amount, TransactionType txType)
    {
        if (playerWealth == null)
        {
            Debug.LogError("Wealth.Add before Wealth.Init: " + type);
            return;
        }
        DateTime now = DateTime.UtcNow;
        int oldValue = Get(type);
        AddLocally(type, amount, txType, now);
        int delta = Get(type) - oldValue;
        if (delta != 0)
        {
            QueueTransaction(type, delta, txType, now);
        }
    }

    /// <summary>
    /// Adds without reporting, for changes the server already knows of or makes itself (gifts,
    /// lives by timer). when is the moment of the change.
    /// </summary>
    public static void AddLocally(WealthType type, int amount, TransactionType txType, DateTime when)
    {
        if (playerWealth == null)
        {
            Debug.LogError("Wealth.AddLocally before Wealth.Init: " + type);
            return;
        }
        int oldValue = Get(type);
        playerWealth.AddLocally(type, amount, txType, when);
        OnChanged(type, oldValue, txType, when);
    }

    /// <summary>
    /// Takes value of the resource and reports it. Returns false and changes nothing when there is
    /// not that much, or when value is negative.
    /// </summary>
    public static bool Consume(WealthType type, int value, TransactionType txType)
    {
        if (playerWealth == null)
        {
            Debug.LogError("Wealth.Consume before Wealth.Init: " + type);
            return false;
        }
        if (value < 0)
        {
            Debug.LogError("Wealth.Consume of a negative amount: " + value + " " + type);
            return false;
        }
        int oldValue = Get(type);
        if (!playerWealth.Consume(type, value, txType))
        {
            Debug.Log("Wealth: not enough " + type + " for " + txType + ": " + oldValue + " < " + value);
            return false;
        }
        DateTime now = DateTime.UtcNow;
        OnChanged(type, oldValue, txType, now);
        if (value != 0)
        {
            QueueTransaction(type, -value, txType, now);
        }
        return true;
    }

    public static void GiveEnchant(WealthType type)
    {
        if (playerWealth == null)
        {
            Debug.LogError("Wealth.GiveEnchant before Wealth.Init: " + type);
            return;
        }
        if (!playerWealth.HasEnchant(type))
        {
            Debug.Log("Wealth: enchant " + type + " given");
            changed = true;
        }
        playerWealth.GiveEnchant(type);
    }

    /// <summary>
    /// Gives back the life taken to play a level, once the level is won.
    /// </summary>
    public static void ReturnLife()
    {
        Add(WealthType.LIVES, 1, TransactionType.ReturnLife);
    }

    public static DateTime LastHeartIncrease
    {
        get
        {
            if (playerWealth == null)
            {
                return DateTime.UtcNow;
            }
            return playerWealth.LastHeartIncrease;
        }
        set
        {
            if (playerWealth != null)
            {
                playerWealth.LastHeartIncrease = value;
                changed = true;
            }
        }
    }

    /// <summary>
    /// At start: gives the lives refilled while the game was not running, one for each
    /// RubySetup.LifeIncomeDelay since LastHeartIncrease, and starts the timer of the next one.
    /// Example: 2 lives, 70 minutes away, 30 minutes a life: 4 lives, the next in 20 minutes.
    /// </summary>
    public static void CheckAndGiveLives()
    {
        if (playerWealth == null)
        {
            return;
        }
        int lives = Get(WealthType.LIVES);
        if (lives >= RubySetup.MaxLives)
        {
            RemoveNextIncome(WealthType.LIVES);
            return;
        }
        DateTime now = DateTime.UtcNow;
        DateTime last = LastHeartIncrease;
        // A clock set back would otherwise hold the lives for as long.
        if (last > now)
        {
            last = now;
            LastHeartIncrease = now;
        }
        int earned = (int)((now - last).TotalSeconds / RubySetup.LifeIncomeDelay);
        if (earned > 0)
        {
            earned = Mathf.Min(earned, RubySetup.MaxLives - lives);
            DateTime when = last.AddSeconds((double)earned * RubySetup.LifeIncomeDelay);
            Debug.Log("Wealth: " + earned + " lives refilled while away");
            AddLocally(WealthType.LIVES, earned, TransactionType.LifeIncomeByTimer, when);
            LastHeartIncrease = when;
        }
        if (Get(WealthType.LIVES) < RubySetup.MaxLives)
        {
            nextIncome[WealthType.LIVES] = LastHeartIncrease.AddSeconds(RubySetup.LifeIncomeDelay);
        }
        else
        {
            RemoveNextIncome(WealthType.LIVES);
        }
        SaveCurrentState();
    }

    /// <summary>
    /// Every frame: ends the income timers that are due (a life by timer is given here, and the
    /// next one started while lives are not full) and tells the payment service; then retries the
    /// unreported transactions and saves the wallet if it changed.
    /// </summary>
    public static void CheckCurrentIncome()
    {
        if (playerWealth == null)
        {
            return;
        }
        if (nextIncome.Count > 0)
        {
            DateTime now = DateTime.UtcNow;
            List<WealthType> ended = null;
            foreach (KeyValuePair<WealthType, DateTime> pair in nextIncome)
            {
                if (pair.Value <= now)
                {
                    if (ended == null)
                    {
                        ended = new List<WealthType>();
                    }
                    ended.Add(pair.Key);
                }
            }
            if (ended != null)
            {
                foreach (WealthType type in ended)
                {
                    DateTime incomeTime = nextIncome[type];
                    nextIncome.Remove(type);
                    if (type == WealthType.LIVES)
                    {
                        GiveLifeByTimer(incomeTime);
                    }
                    if (The.paymentService != null)
                    {
                        The.paymentService.IncomeTimerEnded(type);
                    }
                }
            }
        }
        ReportTransactions();
        if (changed)
        {
            SaveCurrentState();
        }
    }

    static void GiveLifeByTimer(DateTime incomeTime)
    {
        if (Get(WealthType.LIVES) >= RubySetup.MaxLives)
        {
            return;
        }
        Debug.Log("Wealth: a life by timer");
        AddLocally(WealthType.LIVES, 1, TransactionType.LifeIncomeByTimer, incomeTime);
        LastHeartIncrease = incomeTime;
        if (Get(WealthType.LIVES) < RubySetup.MaxLives)
        {
            nextIncome[WealthType.LIVES] = incomeTime.AddSeconds(RubySetup.LifeIncomeDelay);
        }
    }

    /// <summary>
    /// Seconds until the next income of the resource; 0 when no timer runs.
    /// </summary>
    public static float GetNextWealthUpdateDelay(WealthType type)
    {
        DateTime next;
        if (!nextIncome.TryGetValue(type, out next))
        {
            return 0f;
        }
        return Mathf.Max(0f, (float)(next - DateTime.UtcNow).TotalSeconds);
    }

    public static void SetSecondsTilNextIncome(WealthType type, float seconds)
    {
        nextIncome[type] = DateTime.UtcNow.AddSeconds(seconds);
    }

    public static void RemoveNextIncome(WealthType type)
    {
        nextIncome.Remove(type);
    }

    public static int GetUnreportedTransactionsCount()
    {
        return unreportedTransactions.Count;
    }

    /// <summary>
    /// Reports a change made on the server only (the local wallet is not touched): amount is the
    /// signed change, balance the amount expected after it. onReported is called once the server
    /// has accepted it, never when it is refused. With reportNow it is sent at once, apart from
    /// the queue (and dropped when the player is not signed in); otherwise it waits its turn in
    /// the queue of unreported transactions.
    /// </summary>
    public static void ReportConsume(WealthType type, int amount, int balance, TransactionType txType, Action onReported, bool reportNow)
    {
        WealthTransactionRequest transaction = new WealthTransactionRequest(type, amount, balance, txType, DateTime.UtcNow);
        transaction.onReported = onReported;
        if (!reportNow)
        {
            unreportedTransactions.Add(transaction);
            changed = true;
            ReportTransactions();
            return;
        }
        if (Auth.currentAuth == null || Server.instance == null)
        {
            Debug.LogWarning("Wealth: not signed in, transaction not reported: " + transaction);
            return;
        }
        SendTransaction(transaction, delegate(bool reported, bool retry)
        {
            if (reported && onReported != null)
            {
                onReported();
            }
        });
    }

    /// <summary>
    /// After the sign-in attempt (successful or not): sends the transactions left from before.
    /// </summary>
    public static void OnAuthorized()
    {
        Debug.Log("Wealth: authorized " + (Auth.currentAuth != null) + ", unreported transactions " + unreportedTransactions.Count);
        nextReportTime = DateTime.MinValue;
        ReportTransactions();
    }

    /// <summary>
    /// Writes the wallet (see ServerSynchronizedWealth.Serialize) and the unreported transactions
    /// to PlayerPrefs.
    /// </summary>
    public static void SaveCurrentState()
    {
        if (playerWealth == null)
        {
            return;
        }
        JSONArray transactions = new JSONArray();
        foreach (WealthTransactionRequest transaction in unreportedTransactions)
        {
            transactions.Add(transaction.SerializeJson());
        }
        PlayerPrefs.SetString(TransactionsPrefsKey, transactions.ToString());
        IntegrationUtils.SaveToPrefs(PrefsKey, playerWealth);
        changed = false;
    }

    static List<WealthTransactionRequest> ReadTransactions()
    {
        List<WealthTransactionRequest> result = new List<WealthTransactionRequest>();
        string text = PlayerPrefs.GetString(TransactionsPrefsKey, string.Empty);
        if (string.IsNullOrEmpty(text))
        {
            return result;
        }
        JSONArray array = JSONArray.Parse(text);
        if (array == null)
        {
            Debug.LogError("Wrong Prefs format of " + TransactionsPrefsKey + ": " + text);
            return result;
        }
        foreach (JSONValue item in array)
        {
            WealthTransactionRequest transaction = WealthTransactionRequest.DeserializeJson(item.Obj);
            if (transaction != null)
            {
                result.Add(transaction);
            }
        }
        return result;
    }

    static void OnChanged(WealthType type, int oldValue, TransactionType txType, DateTime when)
    {
        int newValue = Get(type);
        if (newValue == oldValue)
        {
            return;
        }
        changed = true;
        if (The.paymentService != null)
        {
            The.paymentService.OnWealthChanged(type, newValue, newValue - oldValue, txType, when);
        }
        CallChangeCallbacks(type, oldValue, newValue);
    }

    static void CallChangeCallbacks(WealthType type, int oldValue, int newValue)
    {
        if (type == WealthType.RUBIES && IntegrationCallbacks.OnRubiesChanged != null)
        {
            IntegrationCallbacks.OnRubiesChanged();
        }
        else if (type == WealthType.LIVES && newValue > oldValue && IntegrationCallbacks.OnLiveGained != null)
        {
            IntegrationCallbacks.OnLiveGained();
        }
    }

    static void QueueTransaction(WealthType type, int amount, TransactionType txType, DateTime when)
    {
        if (PartnerSetup.currentPartnerConfig != null && PartnerSetup.currentPartnerConfig.localWealth)
        {
            return;
        }
        unreportedTransactions.Add(new WealthTransactionRequest(type, amount, Get(type), txType, when));
        changed = true;
        ReportTransactions();
    }

    /// <summary>
    /// Sends the oldest unreported transaction once the player is signed in, then the next when it
    /// is accepted. One the server refuses is dropped; one that did not reach it is sent again
    /// after ReportRetryDelay seconds.
    /// </summary>
    static void ReportTransactions()
    {
        if (reporting || unreportedTransactions.Count == 0)
        {
            return;
        }
        if (Auth.currentAuth == null || Server.instance == null || DateTime.UtcNow < nextReportTime)
        {
            return;
        }
        reporting = true;
        WealthTransactionRequest transaction = unreportedTransactions[0];
        SendTransaction(transaction, delegate(bool reported, bool retry)
        {
            reporting = false;
            if (reported || !retry)
            {
                unreportedTransactions.Remove(transaction);
                changed = true;
                if (reported && transaction.onReported != null)
                {
                    transaction.onReported();
                }
                ReportTransactions();
            }
            else
            {
                nextReportTime = DateTime.UtcNow.AddSeconds(ReportRetryDelay);
            }
        });
    }

    /// <summary>
    /// onDone gets (reported, retry): retry is true when the server was not reached or failed
    /// (no answer, HTTP 5xx); any other error is the server refusing the change.
    /// </summary>
    static void SendTransaction(WealthTransactionRequest transaction, Action<bool, bool> onDone)
    {
        Debug.Log("Wealth: reporting " + transaction);
        // A copy per sending, so the sign-in header is added once to each request.
        AbstractRequest request = Server.WrapRequest(WealthTransactionRequest.Deserialize(transaction.Serialize()));
        Server.SendPostRequest(request, delegate(WWWRequest www)
        {
            bool reported = false;
            bool retry = false;
            try
            {
                W answer = WWWRequestEncoder.DecodeResponse(www, W.Deserialize);
                reported = true;
                if (answer != null)
                {
                    Debug.Log("Wealth: reported " + transaction + ", server " + answer);
                }
            }
            catch (ErrorException e)
            {
                retry = e.error == "ConnectionFailed" || e.error.StartsWith("HttpError5");
                Debug.LogWarning("Wealth: transaction " + transaction + " not reported: " + e.error);
            }
            catch (Exception e)
            {
                // Answered without an error, so the server took it; only the answer is unreadable.
                reported = true;
                Debug.LogWarning("Wealth: unreadable answer to " + transaction + ": " + e);
            }
            onDone(reported, retry);
        });
    }
}
