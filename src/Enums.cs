/*
 * Shared enums and one delegate type used across the game, covering economy, purchases, campaigns,
 * editor modes, sound, statistics and build targets. Most enums take implicit values in
 * declaration order, starting at 0. MonsterKind and SpellKind give their members explicit values
 * of 100 and up, with gaps. BuildTargetGroupDaldeRio skips some numbers. WaterQuality lists High
 * first but gives it the largest value.
 */
using System;

/// <summary>
/// Delegate type that takes no arguments and returns nothing.
/// </summary>
public delegate void OnScreenSizeChange();

public enum ArtifactKind
{
  None,
  Crown,
  DeadlyRuby,
  Ring,
  Ruby,
  RubyRing,
  UltimateRuby,
  UnlockerRuby,
}

public enum BonusKind
{
  VipBonusGold,
  VipBonusStars,
  VipBonusRubies,
  ChainedBonus,
  RegistrationBonus,
}

public enum BonusType
{
  PER_DAY,
  PER_DAY_CHAINED,
  ONE_TIME,
  REFERRAL,
  VIP,
}

internal enum BrushKind
{
  None,
  Empty,
  Candy,
  NoBackground,
  Jelly,
}

/// <summary>
/// Values are explicit and skip 8, 10 and 13, so casting an integer can give a value with no named
/// member.
/// </summary>
public enum BuildTargetGroupDaldeRio
{
  Unknown = 0,
  Standalone = 1,
  WebPlayer = 2,
  Wii = 3,
  iPhone = 4,
  PS3 = 5,
  XBOX360 = 6,
  Android = 7,
  GLESEmu = 9,
  NaCl = 11,
  FlashPlayer = 12,
  Metro = 14,
  WP8 = 15,
  BB10 = 16,
  Tizen = 17,
}

/// <summary>
/// EnumHelper.CampaignToInt maps only FirstCampaign to 1, and None and Update to 0.
/// </summary>
public enum Campaign
{
  None,
  FirstCampaign,
  Update,
}

internal enum CandyWorkflow
{
  None,
  OnBoard,
  Dropped,
  Pinball,
}

/// <summary>
/// A single member, so Normal is also the default value 0.
/// </summary>
public enum CellKind
{
  Normal,
}

/// <summary>
/// ScoresSetup.GetCollectorScores gives each size a fixed score: Small 250, Medium 500, Big 1000.
/// </summary>
public enum CollectorType
{
  Small,
  Medium,
  Big,
}

public enum CornerFillKind
{
  Default,
  Random,
  Anternation,
}

public enum DefeatMode
{
  None,
  Resurrect,
  HeroDeath,
  Restart,
}

/// <summary>
/// Values run from None at 0 up to Insane at 4, so None is the default and later members compare
/// greater.
/// </summary>
public enum DifficultyLevel
{
  None,
  Easy,
  Normal,
  Hard,
  Insane,
}

/// <summary>
/// Values run from None at 0 up to Fatal at 4, so a numeric threshold picks a level and every level
/// after it.
/// </summary>
public enum ErrorKind
{
  None,
  Debug,
  Warning,
  Error,
  Fatal,
}

public enum FinishState
{
  None,
  Win,
  Disconnected,
  Lose,
}

public enum GameKind
{
  Undefined,
  Dev,
  Campaign,
  Editor,
  RandomServerLevel,
  Training,
}

public enum GameType
{
  None,
  Dev,
  Skirmish,
  Campaign,
  Network,
  AfterNetwork,
}

public enum GiftType
{
  LIFE,
  GIFT,
  ACCEPT,
  REJECT,
  UNLOCK,
  MESSAGE,
}

public enum GoldPack
{
  Pack25,
  Pack50,
  Pack100,
  Pack200,
  Pack500,
  Pack1000,
}

public enum Language
{
  None,
  All,
  English,
  Russian,
  Chinese,
  Latvian,
  Spanish,
  Japanese,
  Korean,
  Dutch,
  French,
  German,
}

internal enum LevelEditorMenu
{
  Help,
  Quit,
  Create,
  Load,
  Edit,
  Play,
  Publish,
}

internal enum LevelEditorMode
{
  Palette,
  Options,
  Special,
  Teleport,
  Tutorial,
  Lives,
  Shift,
  Gates,
}

public enum LoseConditionForLevelArrange
{
  None,
  Moves,
  Time,
}

public enum LostCondition
{
  TimeOut,
  MovesOut,
  ManualLost,
  NoPossibleMoves,
  Bomb,
  Death,
}

public enum DaldeRioPaymentSystem
{
  Paypal,
  Xsolla,
}

public enum MapScrollType
{
  None,
  Horizontal,
  Vertical,
  Both,
  BothVertical,
}

/// <summary>
/// None is 0 and the named kinds are 100 to 103, so a default field reads as None and a small
/// integer cast gives no named kind.
/// </summary>
public enum MonsterKind
{
  None = 0,
  Apprentice = 100,
  Journeyman = 101,
  Artisan = 102,
  GrandMaster = 103,
}

public enum MultiplayerKind
{
  None,
  Skirmish,
  Deathmatch,
  Cooperative,
  QuickPlay,
  DuelHuman,
  DuelNature,
}

public enum MusicTrackKind
{
  None,
  MainMenu,
  InGame,
  FinalScreen,
  Map,
  Starring,
}

public enum PartnerKind
{
  None,
  Cheats,
  Dalderio,
  Inbox,
  Facebook,
  Soomla,
  Ok,
  Vk,
  Kongregate,
  Moimir,
  Samsung,
  Nopay,
  Fog,
  NotDoppler,
  DalderioStandalone,
  SoditaMobile,
  WildTangent,
  OkAndroid,
  Unknown,
  UC,
  NetDragon,
  WeChat,
  PlaystoreAndroid,
  Amazon,
  Draugiem,
  AppStoreiOS,
  MiniJ,
  ToomkyGames,
  GooglePlus,
  WindowsPhone,
  Xiaomi,
}

/// <summary>
/// ScoresSetup.GetPinballScores has a case for each member; a member added here without a case
/// there makes that method throw.
/// </summary>
public enum PinballScoresType
{
  Pulkis,
  SideBump,
  MiddleBox,
  BlueArrowBottom,
  BottomBorder,
  SideHole,
  BlueLED,
}

public enum PopupKind
{
  None,
  Rate,
  PaymentError,
  PaymentWindow,
}

/// <summary>
/// Values follow declaration order, so inserting a member in the middle renumbers every later one,
/// and any purchase stored as an integer would then read back as a different purchase.
/// </summary>
public enum PurchaseKind
{
  None,
  purchase_rubies,
  premium_account,
  no_ads,
  purchase_100_rubies,
  purchase_250_rubies,
  purchase_750_rubies,
  purchase_2000_rubies,
  purchase_1_rubies,
  purchase_15_rubies,
  purchase_30_rubies,
  purchase_55_rubies,
  purchase_120_rubies,
  purchase_260_rubies,
  purchase_700_rubies,
  purchase_1500_rubies,
  purchase_25_rubies_playstore,
  purchase_55_rubies_playstore,
  purchase_120_rubies_playstore,
  purchase_260_rubies_playstore,
  purchase_700_rubies_playstore,
  purchase_1500_rubies_playstore,
  purchase_4000_rubies_playstore,
  purchase_25_rubies_appstore,
  purchase_55_rubies_appstore,
  purchase_120_rubies_appstore,
  purchase_260_rubies_appstore,
  purchase_700_rubies_appstore,
  purchase_1500_rubies_appstore,
  purchase_4000_rubies_appstore,
  purchase_25_rubies,
  purchase_350_rubies,
  purchase_4000_rubies,
  purchase_25_rubies_samsung,
  purchase_55_rubies_samsung,
  purchase_120_rubies_samsung,
  purchase_260_rubies_samsung,
  purchase_700_rubies_samsung,
  purchase_1500_rubies_samsung,
  purchase_4000_rubies_samsung,
  purchase_100_goldbars,
  purchase_225_goldbars,
  purchase_500_goldbars,
  purchase_1050_goldbars,
  purchase_2800_goldbars,
  purchase_6000_goldbars,
  purchase_24000_goldbars,
}

public enum Quality
{
  LegacyMobile,
  CommonMobile,
  TopMobile,
  Simple,
  Good,
  Beautiful,
  Fantastic,
}

/// <summary>
/// Race has only None; it is the key type of EnumHelper.RaceMonsterKinds.
/// </summary>
public enum Race
{
  None,
}

public enum ResourceType
{
  Ruby,
  Life,
  PremiumAccount,
  Gift,
  Star,
  Gold,
  Friends,
}

public enum RewardType
{
  RUBIES,
  GOLD,
  ITEM,
  LIFE,
  STARS,
}

public enum Scenes
{
  Loader,
  Menu,
  Game,
  WorldMap,
  Editor,
}

public enum ShareActionTypes
{
  BonusDaily,
  BonusReferral,
  BonusPerDay,
  BonusOneTime,
  BonusVip,
  CollectArtifact,
  UnlockMonster,
  UnlockSpell,
  UnlockBuilding,
  UpgradeMonster,
  UpgradeSpell,
  UpgradeBuilding,
  BuyItem,
  BuyVip,
  LevelUp,
  Win,
  BuyNoAds,
}

public enum ShareImageSize
{
  Standart,
  Small,
}

/// <summary>
/// Explicit values with gaps (101, 103, 104 and 202 are unused); None stays 0, so a default field
/// reads as None.
/// </summary>
public enum SpellKind
{
  None = 0,
  TimeFreeze = 100,
  Joker = 102,
  AddMoves = 105,
  AddTime = 106,
  SuperAim = 200,
  AdditionalBall = 201,
  ExplosiveBall = 203,
}

public enum StatisticsFinishState
{
  PreLose,
  WinCampaign,
  WinSkirmish,
  LoseCampaign,
  WinOrLoseSkirmish,
}

public enum StatisticsKind
{
  None,
  Splunk,
  Umeng,
  PHP,
}

/// <summary>
/// Passed to PlayerWealth.Consume and AddLocally to tag each change to a balance.
/// </summary>
public enum TransactionType
{
  ConvertRubies,
  PurchaseStars,
  PurchaseLives,
  PurchasePremium,
  PurchaseRubies,
  SpendLife,
  ReturnLife,
  LifeIncomeByTimer,
  LifeGift,
  ConvertRubiesWithBonus,
  RollbackRubies,
  BonusIncome,
  Cheats,
}

public enum TutorialKind
{
  None,
  Match3Horizontal,
  Match3Vertical,
  LineCandyHorizontalCreate,
  LineCandyActivate,
  MegaCandyCreate,
  MegaCandyActivate,
  FantikGCreate,
  FantikTCreate,
  FantikActivate,
  Jelly,
}

public enum UnlockState
{
  Unlocked,
  RequirementsNotMet,
  Locked,
}

public enum VersusImageKind
{
  Small,
  Big,
  Max,
}

/// <summary>
/// Declared from High down, but the values make Low 0 and High 2, so Low is the default and numeric
/// order runs Low, Medium, High.
/// </summary>
public enum WaterQuality
{
  High = 2,
  Medium = 1,
  Low = 0,
}

/// <summary>
/// PlayerWealth uses these members as keys for Get, Set, Consume and the enchant methods.
/// </summary>
public enum WealthType
{
  RUBIES,
  PREMIUM_ACCOUNT,
  LIVES,
  BONUS_RUBIES,
  NO_ADS,
}

public enum WidgetState
{
  Normal,
  Hover,
  Pressed,
  Disabled,
  Active,
  Passive,
}

public enum WinCondition
{
  None,
  Scores,
  EmptyCells,
}
