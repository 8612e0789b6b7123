/// <summary>
/// Single-reward bonus: Process queues its BonusResponse in Auth.loginData.bonuses, shows the
/// popup, then grants the reward through Reward.Process; the day form of GetReward always throws.
/// </summary>
public class OneTimeBonus : Bonus
{
    public Reward reward;

    public OneTimeBonus(string bonusId, Reward reward)
    {
        this.bonusType = BonusType.ONE_TIME;
        this.bonusId = bonusId;
        this.reward = reward;
    }

    public override Reward GetReward()
    {
        return reward;
    }

    public override Reward GetReward(int day)
    {
        throw new System.NotImplementedException();
    }

    public override void Process(BonusHistoryHolder historyHolder)
    {
        Auth.loginData.bonuses.Add(BonusResponse.GetAsBonusResponse(this));
        Integration.ShowGiftsAndBonusesPopup();
        reward.Process();
    }
}
