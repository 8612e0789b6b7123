/// <summary>
/// One pack of the ruby to gold exchange: Gold is given for Ruby rubies.
/// </summary>
public class GoldPackConfig
{
	public int Gold;
	public int Ruby;

	public GoldPackConfig(int gold, int ruby)
	{
		Gold = gold;
		Ruby = ruby;
	}
}
