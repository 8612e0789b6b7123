using System;
using System.Collections.Generic;
using Boomlagoon.JSON;
using UnityEngine;

/// <summary>
/// The player's wallet: rubies, lives and enchants kept in a ServerSynchronizedWealth and saved in
/// PlayerPrefs, the income timers (the next life), and the changes not yet reported to the server.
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
    /// When the next income of each resource comes, in Time.realtimeSinceStartup; only running
    /// timers are here.
    /// </summary>
    static DictionaryFixed<WealthType, float> nextIncome = new DictionaryFixed<WealthType, float>();

    /// <summary>
    /// Changes not yet accepted by the server, oldest first, sent one at a time. Partners that keep
    /// wealth locally report nothing.
    /// </summary>
    static List<WealthTransactionRequest> unreportedTransactions = new List<WealthTransactionRequest>();

    static bool reporting;
    static float nextReportTime;

    /// <summary>
    /// Set by every change; the next CheckCurrentIncome saves the wallet.
    /// </summary>
    static bool changed;

    /// <summary>
    /// Loads the wallet and the unreported transactions from PlayerPrefs; with none saved a new
    /// wallet is made (the payment service's OnFirstRun then sets the starting amounts).
    /// </summary>
    public static void Init()
    {
        nextIncome.Clear();
        unreportedTransactions = new List<WealthTransactionRequest>();
        JSONArray saved = JSONArray.Parse(PlayerPrefs.GetString(TransactionsPrefsKey, "[]"));
        if (saved != null)
        {
            foreach (JSONValue item in saved)
            {
                unreportedTransactions.Add(WealthTransactionRequest.DeserializeJson(item.Obj));
            }
        }
        playerWealth = IntegrationUtils.ReadPrefs(PrefsKey, ServerSynchronizedWealth.Deserialize, null, true);
        if (playerWealth == null)
        {
            playerWealth = new ServerSynchronizedWealth();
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
    /// Sets the amount (lives capped at RubySetup.MaxLives) without reporting it: the server's
    /// balances and the starting amounts.
    /// </summary>
    public static void Set(WealthType type, int amount)
    {
        int oldValue = Get(type);
        playerWealth.Set(type, amount);
        changed = true;
        if (type == WealthType.RUBIES && Get(type) != oldValue)
        {
            IntegrationCallbacks.OnRubiesChanged();
        }
    }

    /// <summary>
    /// Adds (or with a negative amount takes) and reports the change to the server.
    /// </summary>
    public static void Add(WealthType type, int amount, TransactionType txType)
    {
        int oldValue = Get(type);
        AddLocally(type, amount, txType, DateTime.UtcNow);
        QueueTransaction(type, Get(type) - oldValue, txType);
    }

    /// <summary>
    /// Adds without reporting: changes the server makes itself (gifts, lives by timer).
    /// </summary>
    public static void AddLocally(WealthType type, int amount, TransactionType txType, DateTime when)
    {
        int oldValue = Get(type);
        playerWealth.AddLocally(type, amount, txType, when);
        OnChanged(type, oldValue, txType, when);
    }

    /// <summary>
    /// Takes value of the resource and reports it; false, with nothing changed, when there is not
    /// that much.
    /// </summary>
    public static bool Consume(WealthType type, int value, TransactionType txType)
    {
        int oldValue = Get(type);
        if (!playerWealth.Consume(type, value, txType))
        {
            Debug.Log("Wealth: not enough " + type + " for " + txType + ": " + oldValue + " < " + value);
            return false;
        }
        OnChanged(type, oldValue, txType, DateTime.UtcNow);
        QueueTransaction(type, -value, txType);
        return true;
    }

    public static void GiveEnchant(WealthType type)
    {
        Debug.Log("Wealth: enchant " + type);
        playerWealth.GiveEnchant(type);
        changed = true;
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
        get { return playerWealth.LastHeartIncrease; }
        set
        {
            playerWealth.LastHeartIncrease = value;
            changed = true;
        }
    }

    /// <summary>
    /// At start: gives the lives refilled while the game was not running, one for each
    /// RubySetup.LifeIncomeDelay since LastHeartIncrease, and starts the timer of the next one.
    /// Example: 2 lives, 70 minutes away, 30 minutes a life: 4 lives, the next in 20 minutes.
    /// </summary>
    public static void CheckAndGiveLives()
    {
        int missing = RubySetup.MaxLives - Get(WealthType.LIVES);
        if (missing <= 0)
        {
            RemoveNextIncome(WealthType.LIVES);
            return;
        }
        DateTime last = LastHeartIncrease;
        int earned = Mathf.Min(missing, (int)((DateTime.UtcNow - last).TotalSeconds / RubySetup.LifeIncomeDelay));
        if (earned > 0)
        {
            last = last.AddSeconds((double)earned * RubySetup.LifeIncomeDelay);
            Debug.Log("Wealth: " + earned + " lives refilled while away");
            AddLocally(WealthType.LIVES, earned, TransactionType.LifeIncomeByTimer, last);
            LastHeartIncrease = last;
        }
        if (earned < missing)
        {
            SetSecondsTilNextIncome(WealthType.LIVES, (float)(last.AddSeconds(RubySetup.LifeIncomeDelay) - DateTime.UtcNow).TotalSeconds);
        }
    }

    /// <summary>
    /// Every frame: ends the income timers that are due (a life by timer is given, and the next
    /// timer started while lives are not full) and tells the payment service; then sends the
    /// unreported transactions and saves the wallet if it changed.
    /// </summary>
    public static void CheckCurrentIncome()
    {
        if (playerWealth == null)
        {
            return;
        }
        foreach (WealthType type in new List<WealthType>(nextIncome.Keys))
        {
            if (nextIncome[type] > Time.realtimeSinceStartup)
            {
                continue;
            }
            nextIncome.Remove(type);
            if (type == WealthType.LIVES && Get(type) < RubySetup.MaxLives)
            {
                Debug.Log("Wealth: a life by timer");
                AddLocally(type, 1, TransactionType.LifeIncomeByTimer, DateTime.UtcNow);
                if (Get(type) < RubySetup.MaxLives)
                {
                    SetSecondsTilNextIncome(type, RubySetup.LifeIncomeDelay);
                }
            }
            The.paymentService.IncomeTimerEnded(type);
        }
        ReportTransactions();
        if (changed)
        {
            SaveCurrentState();
        }
    }

    /// <summary>
    /// Seconds until the next income of the resource; 0 when no timer runs.
    /// </summary>
    public static float GetNextWealthUpdateDelay(WealthType type)
    {
        float next;
        if (!nextIncome.TryGetValue(type, out next))
        {
            return 0f;
        }
        return Mathf.Max(0f, next - Time.realtimeSinceStartup);
    }

    public static void SetSecondsTilNextIncome(WealthType type, float seconds)
    {
        nextIncome[type] = Time.realtimeSinceStartup + seconds;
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
    /// Reports a change made on the server only (the wallet is not touched): amount is the signed
    /// change, balance the amount expected after it; onReported is called once the server accepts
    /// it. With reportNow it is sent at once, apart from the queue; otherwise it waits its turn.
    /// </summary>
    public static void ReportConsume(WealthType type, int amount, int balance, TransactionType txType, Action onReported, bool reportNow)
    {
        WealthTransactionRequest transaction = new WealthTransactionRequest(type, amount, balance, txType, DateTime.UtcNow);
        transaction.onReported = onReported;
        if (reportNow)
        {
            SendTransaction(transaction, null);
            return;
        }
        unreportedTransactions.Add(transaction);
        changed = true;
    }

    /// <summary>
    /// After the sign-in attempt (successful or not): sends the transactions left from before.
    /// </summary>
    public static void OnAuthorized()
    {
        Debug.Log("Wealth: unreported transactions " + unreportedTransactions.Count);
        nextReportTime = 0f;
        ReportTransactions();
    }

    public static void SaveCurrentState()
    {
        JSONArray transactions = new JSONArray();
        foreach (WealthTransactionRequest transaction in unreportedTransactions)
        {
            transactions.Add(transaction.SerializeJson());
        }
        PlayerPrefs.SetString(TransactionsPrefsKey, transactions.ToString());
        IntegrationUtils.SaveToPrefs(PrefsKey, playerWealth);
        changed = false;
    }

    static void OnChanged(WealthType type, int oldValue, TransactionType txType, DateTime when)
    {
        int newValue = Get(type);
        if (newValue == oldValue)
        {
            return;
        }
        changed = true;
        The.paymentService.OnWealthChanged(type, newValue, newValue - oldValue, txType, when);
        if (type == WealthType.RUBIES)
        {
            IntegrationCallbacks.OnRubiesChanged();
        }
    }

    static void QueueTransaction(WealthType type, int amount, TransactionType txType)
    {
        if (amount == 0 || PartnerSetup.currentPartnerConfig.localWealth)
        {
            return;
        }
        unreportedTransactions.Add(new WealthTransactionRequest(type, amount, Get(type), txType, DateTime.UtcNow));
        changed = true;
        ReportTransactions();
    }

    /// <summary>
    /// Sends the oldest unreported transaction once the player is signed in, and the next when it
    /// is answered. One the server refuses is dropped; one that did not reach it is sent again
    /// after ReportRetryDelay seconds.
    /// </summary>
    static void ReportTransactions()
    {
        if (reporting || unreportedTransactions.Count == 0 || Auth.currentAuth == null || Time.realtimeSinceStartup < nextReportTime)
        {
            return;
        }
        reporting = true;
        WealthTransactionRequest transaction = unreportedTransactions[0];
        SendTransaction(transaction, delegate(bool retry)
        {
            reporting = false;
            if (retry)
            {
                nextReportTime = Time.realtimeSinceStartup + ReportRetryDelay;
                return;
            }
            unreportedTransactions.Remove(transaction);
            changed = true;
            ReportTransactions();
        });
    }

    /// <summary>
    /// onDone gets retry: true when the server was not reached or failed (HTTP 5xx).
    /// </summary>
    static void SendTransaction(WealthTransactionRequest transaction, Action<bool> onDone)
    {
        Debug.Log("Wealth: reporting " + transaction);
        // A request sent again gets its sign-in header anew.
        transaction.additionalHeaders = null;
        Server.SendPostRequest(Server.WrapRequest(transaction), delegate(WWWRequest www)
        {
            bool retry = false;
            try
            {
                W answer = WWWRequestEncoder.DecodeResponse(www, W.Deserialize);
                Debug.Log("Wealth: reported " + transaction + ", server " + answer);
                // The answer's next life sets the lives timer, as the wealth poll does.
                if (answer.type == WealthType.LIVES.ToString())
                {
                    SetSecondsTilNextIncome(WealthType.LIVES, answer.secondsTillNext);
                }
                if (transaction.onReported != null)
                {
                    transaction.onReported();
                }
            }
            catch (ErrorException e)
            {
                retry = e.error == "ConnectionFailed" || e.error.StartsWith("HttpError5");
                Debug.LogWarning("Wealth: " + transaction + " not reported: " + e.error);
            }
            if (onDone != null)
            {
                onDone(retry);
            }
        });
    }
}
