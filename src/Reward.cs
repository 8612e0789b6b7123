/// <summary>
/// Reward of a type and amount; Process adds RUBIES to rubies and LIFE to lives as BonusIncome
/// through Wealth.Add, and any other type does nothing.
/// </summary>
public class Reward
{
    public RewardType rewardType;
    public int amount;

    public Reward() { }

    public Reward(RewardType rewardType, int amount)
    {
        this.rewardType = rewardType;
        this.amount = amount;
    }

    public void Process()
    {
        switch(rewardType)
        {
            case RewardType.RUBIES:
                Wealth.Add(WealthType.RUBIES, amount, TransactionType.BonusIncome);
                break;
            case RewardType.LIFE:
                Wealth.Add(WealthType.LIVES, amount, TransactionType.BonusIncome);
                break;
        }
    }
}
