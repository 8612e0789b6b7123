/// <summary>
/// Base settings with two virtual flags that stay false unless a subclass overrides them.
/// </summary>
public class Setup
{
	public virtual bool LegacyDeviceUniqueIdentifier
	{
		get
		{
			return false;
		}
	}

	public virtual bool editorEnabled
	{
		get
		{
			return false;
		}
	}
}
