/// <summary>
/// Global access points to the running game's shared state.
/// </summary>
public static class The
{
	/// <summary>
	/// The player's progress, set once a save is loaded or created (Saves, OnlineSaves).
	/// </summary>
	public static Progress progress;

	public static LevelConfig level;

	/// <summary>
	/// The running match; null outside the game scene.
	/// </summary>
	public static GameLogic gameLogic;

	public static GameKind gameKind = GameKind.Undefined;

	/// <summary>
	/// The partner's payment service, made by Payments or Integration.
	/// </summary>
	public static AbstractPaymentService paymentService;

	public static Setup setup = new Setup();

	/// <summary>
	/// The project's config from Resources, loaded on first use.
	/// </summary>
	public static ProjectConfig config
	{
		get
		{
			GlobalSetup.CheckProjectSettings();
			return GlobalSetup.projectConfig;
		}
	}
}
