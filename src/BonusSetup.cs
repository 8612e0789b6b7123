/*
 * Keeps a fixed table of three bonuses (a VIP ruby bonus, a seven-step daily chained bonus and a
 * one-time registration bonus) and decides when each may be granted, storing per-bonus usage
 * history as one serialized string under the PlayerPrefs key "bonusHistory". Each public entry
 * point reads a fresh BonusHistoryHolder from prefs, checks availability, calls the bonus's
 * Process with that holder, then records the use through UpdateBonusData, which writes the whole
 * holder back. Because every read deserializes a new holder, a change only survives when
 * SetHistoryInPrefs is called after it.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public static class BonusSetup
{
    /// <summary>
    /// Filled once by the static constructor and never changed afterwards, so lookups by BonusKind
    /// always hit one of these three entries.
    /// </summary>
    private static Dictionary<BonusKind, Bonus> bonuses;
    static BonusSetup()
    {
        // The chained bonus lists seven rewards and is built with 7, so each step of the chain has
        // its own reward.
        bonuses = new Dictionary<BonusKind, Bonus>
        {
            {BonusKind.VipBonusRubies, new VipBonus("vipBonusRubies", new Reward(RewardType.RUBIES, 100))},
            {BonusKind.ChainedBonus, new ChainedBonus("chainedBonus", new List<Reward>
                                                                        {
                                                                            new Reward(RewardType.RUBIES,5 ), 
                                                                            new Reward(RewardType.RUBIES, 10), 
                                                                            new Reward(RewardType.RUBIES, 15),
                                                                            new Reward(RewardType.RUBIES, 20),
                                                                            new Reward(RewardType.RUBIES, 25),
                                                                            new Reward(RewardType.RUBIES, 30),
                                                                            new Reward(RewardType.RUBIES, 50), 
                                                                        },7)},
            {BonusKind.RegistrationBonus, new OneTimeBonus("registrationBonus", new Reward(RewardType.RUBIES, 10))}
        };
    }

    public static List<BonusResponse> ProcessAndGetPremiumBonuses()
    {
        // The response is built from the VIP bonus before Process runs, so it reflects the bonus
        // as it was before this call.
        List<BonusResponse> bonusesResult = new List<BonusResponse>
                            {
                              GetAsBonusResponse(bonuses[BonusKind.VipBonusRubies])
                            };
        bonuses[BonusKind.VipBonusRubies].Process(GetBonusHistory());
        return bonusesResult;
    }

    public static Bonus GetBonus(BonusKind bonusKind)
    {
        // The Dictionary indexer throws KeyNotFoundException for a kind not registered above; it
        // does not return null.
        return bonuses[bonusKind];
    }

    public static void GrantChainedBonusIfAvailable()
    {
        BonusHistoryHolder historyHolder = GetBonusHistory();
        
        // The availability check can itself write history (starting or restarting the chain), so
        // it must run on the same holder that is later passed to Process and UpdateBonusData.
        if (!IsBonusAvailable(BonusKind.ChainedBonus, historyHolder))
        {
            return;
        }
        Bonus bonus = GetBonus(BonusKind.ChainedBonus);
        bonus.Process(historyHolder);
        
        // After the first grant of a day, this update takes the same-day branch and increments
        // chainedUse. On a fresh start, for example, the history goes from 0 to 1.
        UpdateBonusData(bonus, historyHolder);

        // Clears every pending local notification, not only bonus ones, then schedules a single
        // reminder 24 hours after the grant.
        Notifications.RemoveAllLocalNotifications();
        Notifications.ScheduleLocalNotification(DateTime.UtcNow.AddDays(1), Localization.Get("DailyBonusBody"), Localization.Get("DailyBonusTitle"));
    }

    public static void GrantRegistrationBonusIfAvailable()
    {
        BonusHistoryHolder historyHolder = GetBonusHistory();
        // Checks the stored lastUsed directly instead of calling IsBonusAvailable, so the one-time
        // flag is not consulted here. Once granted, lastUsed is set to the current time and this
        // returns early on later calls.
        BonusHistory bonusHistory = historyHolder.GetHistory("registrationBonus");
        if (bonusHistory != null && bonusHistory.lastUsed != DateTime.MinValue)
        {
            return;
        }
        Debug.Log("Granting registration bonus");
        Bonus bonus = GetBonus(BonusKind.RegistrationBonus);
        bonus.Process(historyHolder);

        UpdateBonusData(bonus, historyHolder);
    }
    
    /// <summary>
    /// Despite its name this is not read-only. For the chained bonus it may create or reset
    /// history, and for a one-time bonus it may add an empty entry, persisting the holder in both
    /// cases.
    /// </summary>
    public static bool IsBonusAvailable(BonusKind bonusKind, BonusHistoryHolder historyHolder)
    {
        Bonus bonus = GetBonus(bonusKind);
        if (bonus == null)
        {
            return false;
        }

        BonusHistory bonusHistory = historyHolder.GetHistory(bonus.bonusId);
        switch (bonus.bonusType)
        {
            case BonusType.PER_DAY_CHAINED:
                if (bonusHistory == null)
                {                    
                    // With no history yet, a new entry is created with chainedUse 0 and today's
                    // time, and the bonus is reported available.
                    UpdateBonusData(bonus, historyHolder);
                    return true;
                }

                // Whole UTC days elapsed since Utils.UnixStartTime, truncated. For example, 36
                // hours after the start gives 1.5, which becomes 1. Two times on the same calendar
                // day share one index.
                int timeInDaysUsed = (int)((bonusHistory.lastUsed - Utils.UnixStartTime).TotalMilliseconds / (24 * 3600 * 1000) );
                int timeInDaysNow = (int)((DateTime.UtcNow - Utils.UnixStartTime).TotalMilliseconds / (24 * 3600 * 1000) );
                if (timeInDaysUsed == timeInDaysNow)
                {
                    // Already granted during this day index, so there is no second grant today.
                    return false;
                }
                Debug.Log("used:" + timeInDaysUsed + " now:" + timeInDaysNow);
                // A gap of two or more days restarts the chain here, before the grant, so the grant
                // pays day 0.
                if (timeInDaysNow - timeInDaysUsed > 1)
                {
                    UpdateBonusData(bonus, historyHolder);
                    return true;
                }

                // A count above days only happens if history was stored that way; in that case the
                // entry is refreshed before granting. The branch returns true like the
                // fall-through below.
                if (bonusHistory.chainedUse > ((ChainedBonus)bonus).days)
                {
                    UpdateBonusData(bonus, historyHolder);
                    return true;
                }
                // Consecutive day, so history is left unchanged here; UpdateBonusData advances the
                // counter after Process.
                return true;
            case BonusType.ONE_TIME:
                if (bonusHistory == null)
                {
                    // A first query for a one-time bonus stores a default entry so that later
                    // calls find it. Its oneTimeAllowed value comes from the BonusHistory
                    // constructor.
                    bonusHistory = new BonusHistory();
                    historyHolder.AddHistory(bonus.bonusId, bonusHistory);
                    SetHistoryInPrefs(historyHolder);
                }

                return bonusHistory.oneTimeAllowed;
        }

        return false;
    }

    private static void UpdateBonusData(Bonus bonus, BonusHistoryHolder historyHolder)
    {
        // The chained bonus is mutated in place, but the one-time bonus always gets a fresh entry.
        // Either way, the result is put back into the holder and saved below.
        BonusHistory bonusHistory = historyHolder.GetHistory(bonus.bonusId);
        switch (bonus.bonusType)
        {
            case BonusType.PER_DAY_CHAINED:
                if (bonusHistory == null)
                {
                    // A chain that has never started begins at 0 with the current time as
                    // lastUsed.
                    bonusHistory = new BonusHistory(DateTime.UtcNow, 0);
                }
                else
                {
                    int timeInDaysUsed = (int) ((bonusHistory.lastUsed - Utils.UnixStartTime).TotalMilliseconds/
                                                (24*3600*1000));
                    int timeInDaysNow = (int) ((DateTime.UtcNow - Utils.UnixStartTime).TotalMilliseconds/(24*3600*1000));
                    Debug.Log("Days:" + ((timeInDaysNow - timeInDaysUsed).ToString()));
                    // On the next consecutive day the counter wraps from days back to 1, otherwise
                    // it adds 1. If chainedUse was 7 yesterday, today it becomes 1. A missed day
                    // restarts the chain at 0.
                    if (timeInDaysNow - timeInDaysUsed == 1)
                    {
                        bonusHistory.lastUsed = DateTime.UtcNow;
                        if (bonusHistory.chainedUse >= ((ChainedBonus)bonus).days)
                        {
                            bonusHistory.chainedUse = 1;
                        }
                        else
                        {
                            bonusHistory.chainedUse++;
                        }
                    }else if (timeInDaysNow - timeInDaysUsed > 1)
                    {
                        bonusHistory.lastUsed = DateTime.UtcNow;
                        bonusHistory.chainedUse = 0;
                    }
                    else if (timeInDaysNow == timeInDaysUsed)
                    {
                        // On the same day, only the counter moves and lastUsed is kept. This is
                        // how the post-Process update lifts a freshly reset chain from 0 to 1.
                        bonusHistory.chainedUse++;
                    }
                    else
                    {
                        // A negative day difference means the stored time is later than now. A
                        // finished chain is then marked -1, and a chain already at -1 restarts at
                        // 1 with the current time.
                        if (bonusHistory.chainedUse == ((ChainedBonus)bonus).days)
                        {
                            bonusHistory.chainedUse = -1;
                        }
                        else if (bonusHistory.chainedUse == -1)
                        {
                            bonusHistory = new BonusHistory(DateTime.UtcNow, 1);
                        }
                        // This break leaves the switch, so the entry is still written back below.
                        break;
                    }
                    
                }
                
                break;
            case BonusType.ONE_TIME:
                // A used one-time bonus is stored with oneTimeAllowed false, which
                // IsBonusAvailable returns for every later query.
                bonusHistory = new BonusHistory(DateTime.UtcNow, 1);
                bonusHistory.oneTimeAllowed = false;
                bonusHistory.lastUsed = DateTime.UtcNow;
                break;
            default:
                break;
        }
        historyHolder.AddHistory(bonus.bonusId, bonusHistory);
        SetHistoryInPrefs(historyHolder);
    }

    /// <summary>
    /// Throws NotImplementedException rather than returning null when the bonus yields no reward
    /// for the single-reward form.
    /// </summary>
    public static BonusResponse GetAsBonusResponse(Bonus bonus)
    {
        Reward reward = bonus.GetReward();
        if (reward == null)
        {
            throw new NotImplementedException("Bonus" + bonus.bonusId + " cannot be converted to BonusResponse");
        }

        return new BonusResponse(bonus, reward);
    }

    /// <summary>
    /// Same as above but asks the bonus for the reward of a given chain day and carries that day
    /// into the response.
    /// </summary>
    public static BonusResponse GetAsBonusResponse(Bonus bonus, int day)
    {
        Reward reward = bonus.GetReward(day);
        if (reward == null)
        {
            throw new NotImplementedException("Bonus" + bonus.bonusId + " cannot be converted to BonusResponse");
        }

        return new BonusResponse(bonus, reward, day);
    }

    public static void SetHistoryInPrefs(BonusHistoryHolder historyHolder)
    {
        PlayerPrefs.SetString("bonusHistory", historyHolder.Serialize());
    }

    public static BonusHistoryHolder GetBonusHistory()
    {
        // A missing key reads as the empty JSON object "{}", which gives a holder with no bonus
        // history.
        return BonusHistoryHolder.Deserialize(PlayerPrefs.GetString("bonusHistory", "{}"));
    }
}
