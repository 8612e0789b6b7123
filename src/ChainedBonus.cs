/*
 * Multi-day bonus whose reward is picked by a day index; Process queues its BonusResponse in
 * Auth.loginData.bonuses and shows the popup, without calling Reward.Process.
 */
using System.Collections.Generic;

public class ChainedBonus : Bonus
{
    public List<Reward> rewards;
    public int days;

    public ChainedBonus(string bonusId, List<Reward> rewards, int days)
    {
        this.bonusType = BonusType.PER_DAY_CHAINED;
        this.bonusId = bonusId;
        this.rewards = rewards;
        this.days = days;
    }

    public override Reward GetReward()
    {
        return null;
    }

    public override Reward GetReward(int day)
    {
        return rewards[day];
    }

    public override void Process(BonusHistoryHolder historyHolder)
    {
        int day = 0;
        var holder = historyHolder.GetHistory(bonusId);
        if (holder != null)
        {
            // Only a count strictly between 0 and days is used: with days 7, chainedUse 3 gives
            // rewards[3], while 0 or 7 restarts at day 0.
            if (holder.chainedUse > 0 && holder.chainedUse < days)
            {
                day = holder.chainedUse;
            }
        }
        Auth.loginData.bonuses.Add(BonusResponse.GetAsBonusResponse(this, day));
        Integration.ShowGiftsAndBonusesPopup();
    }
}
