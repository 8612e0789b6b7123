/// <summary>
/// Base for bonus kinds with an id, type, two GetReward forms and Process.
/// </summary>
public abstract class Bonus
{
    public string bonusId;
    public BonusType bonusType;

    public abstract Reward GetReward();
    public abstract Reward GetReward(int day);
    public abstract void Process(BonusHistoryHolder historyHolder);
}
