/// <summary>
/// Bonus whose Process only grants its reward through Reward.Process, with no BonusResponse or
/// popup; GetReward(int) returns null.
/// </summary>
public class VipBonus : Bonus
{
    public Reward reward;

    public VipBonus(string bonusId, Reward reward)
    {
        this.bonusType = BonusType.VIP;
        this.bonusId = bonusId;
        this.reward = reward;
    }

    public override Reward GetReward()
    {
        return reward;
    }

    public override Reward GetReward(int day)
    {
        return null;
    }

    public override void Process(BonusHistoryHolder historyHolder)
    {
        reward.Process();
    }
}
