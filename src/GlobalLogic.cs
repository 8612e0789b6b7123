/*
 * Holds static game-wide logic shared by every mode: a startup chain of bonus, gift and mass-gift
 * popups, a nested pause counter, developer key shortcuts, booster counts, and the campaign reward
 * and difficulty rules. The popup chain shows one popup per call. Each popup gets a callback that
 * calls ShowGiftsAndBonusesPopup again, so closing one shows the next until nothing is queued.
 * Booster counts combine the saved numbers in The.progress with a separate table of temporary
 * boosters that are spent first. Failures counted by UpdateTimesFailed scale the limits returned
 * by GetLimitUsingDynamicDifficulty.
 */
using System;
using System.Collections.Generic;
using Boomlagoon.JSON;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Global game logic for all game modes.
/// </summary>
public static class GlobalLogic
{
	/// <summary>
	/// Set once the mass-gift popup has been shown, so later passes of the popup chain skip it;
	/// nothing in this class clears it.
	/// </summary>
	internal static bool shownMassGiftRequest = false;

	public static void ShowGiftsAndBonusesPopup()
	{
		// When authentication is on but no session exists yet, nothing is shown until a later call
		// finds one.
		if (Auth.currentAuth == null && Auth.IsAuthEnabled())
		{
			Debug.Log("ShowGiftsAndBonusesPopup not ready - currentAuth =null");
			return;
		}
		// Passed as each popup's close callback, this re-enters the method so the next queued
		// bonus or gift is shown; the chain ends when a call finds nothing to show.
		Action recheckGiftsAndBonuses = delegate
		{
			Debug.Log("Showing gift popup again");
			GlobalLogic.ShowGiftsAndBonusesPopup();
		};
		// No popups are shown while a game level is running.
		if (The.gameLogic != null)
		{
			return;
		}
		if (Auth.loginData == null)
		{
			Debug.LogError("NULL Auth.loginData!!");
		}
		// Bonuses go before gifts, and only the first queued bonus is handled per call; the rest
		// follow through the recheck callback.
		if (Auth.loginData != null && Auth.loginData.bonuses.Count > 0)
		{
			Debug.Log("Found bonuses:");
			Debug.Log(Auth.loginData.bonuses.Count);
			foreach (BonusResponse bonus in Auth.loginData.bonuses)
			{
				Debug.Log("Bonus: " + bonus);
			}
			BonusResponse bonusResponse = Auth.loginData.bonuses[0];
			switch (bonusResponse.bonusType)
			{
			case BonusType.PER_DAY_CHAINED:
				// Chained daily bonuses are applied only when the popup's collect callback runs,
				// and then the chain resumes.
				DailyBonusPopup.ShowPopup(bonusResponse, delegate
				{
					OnCollectBonusResponse(bonusResponse);
					recheckGiftsAndBonuses();
				});
				// Removed right away so a recheck does not show the same bonus again.
				Auth.loginData.bonuses.Remove(bonusResponse);
				break;
			case BonusType.PER_DAY:
			case BonusType.ONE_TIME:
			case BonusType.REFERRAL:
			case BonusType.VIP:
				ShowPopupAndApplyBonus(recheckGiftsAndBonuses, bonusResponse);
				break;
			}
			return;
		}
		// Gifts come next, one per call; the popup also receives the whole gift list.
		if (Friends.currentGifts.Count > 0)
		{
			GiftResponse giftResponse = Friends.currentGifts[0];
			GuiBase.GiftResponsePopups(giftResponse, Friends.currentGifts, recheckGiftsAndBonuses);
			// The shown gift leaves the queue at once, so the next recheck takes the following
			// one.
			Friends.currentGifts.RemoveAt(0);
		}
		else if (Auth.CanGiftsBeSentNow() && !shownMassGiftRequest)
		{
			// Reached only when no bonus or gift is waiting, sending is allowed now and the
			// request has not been shown yet.
			shownMassGiftRequest = true;
			SendMassGiftPopup.ShowPopup(null, recheckGiftsAndBonuses);
		}
	}

	/// <summary>
	/// Returns true, the bonus being handled: rubies are paid here (only when the partner config
	/// keeps wealth locally), other rewards by their popup; callers then take it off the queue.
	/// </summary>
	static bool ApplyBonusOnStartup(BonusResponse bonus)
	{
		switch (bonus.rewardType)
		{
		case RewardType.RUBIES:
			if (PartnerSetup.currentPartnerConfig.localWealth)
			{
				Wealth.Add(WealthType.RUBIES, bonus.amount, TransactionType.BonusIncome);
			}
			break;
		default:
			Debug.LogError("ApplyBonusOnStartup " + bonus.rewardType);
			break;
		}
		return true;
	}

	/// <summary>
	/// Applies the bonus and then removes it from the login bonus list; because ApplyBonusOnStartup
	/// returns true, the removal happens on every call.
	/// </summary>
	private static void OnCollectBonusResponse(BonusResponse bonusResponse)
	{
		if (ApplyBonusOnStartup(bonusResponse))
		{
			Auth.loginData.bonuses.Remove(bonusResponse);
		}
	}

	/// <summary>
	/// Picks the popup by reward type. Stars, gold, lives and items are applied and dequeued right
	/// after the popup opens, not when it closes. A reward type not listed here leaves the bonus in
	/// the queue.
	/// </summary>
	private static void ShowPopupAndApplyBonus(Action recheckGiftsAndBonuses, BonusResponse bonusResponse)
	{
		switch (bonusResponse.rewardType)
		{
		case RewardType.RUBIES:
			BonusPopupRuby.ShowPopup(bonusResponse, recheckGiftsAndBonuses);
			// Ruby bonuses are removed without being applied here: their Process or the server
			// has paid them.
			Auth.loginData.bonuses.Remove(bonusResponse);
			break;
		case RewardType.STARS:
			BonusPopupStars.ShowPopup(bonusResponse, recheckGiftsAndBonuses);
			OnCollectBonusResponse(bonusResponse);
			break;
		case RewardType.GOLD:
			BonusPopupGold.ShowPopup(bonusResponse, recheckGiftsAndBonuses);
			OnCollectBonusResponse(bonusResponse);
			break;
		case RewardType.LIFE:
			BonusPopupLife.ShowPopup(bonusResponse, recheckGiftsAndBonuses);
			OnCollectBonusResponse(bonusResponse);
			break;
		case RewardType.ITEM:
			BonusPopupArtifact.ShowPopup(bonusResponse, recheckGiftsAndBonuses);
			OnCollectBonusResponse(bonusResponse);
			break;
		}
	}

	/// <summary>
	/// Builds share data for a won level: the level number, the localized difficulty, a star string
	/// made by Utils.Multiply from "*" and the star count, and the player's name or a localized
	/// fallback. The image is chosen by the highest unlocked campaign, not by the level's own
	/// campaign; for example, 3 stars gives &lt;image folder&gt;Win/&lt;campaign&gt;_3.png.
	/// </summary>
	public static ShareObject GetShareObjectWin(int starsCount, DifficultyLevel difficultyLevel)
	{
		DictionaryFixed<string, string> dictionaryFixed = new DictionaryFixed<string, string>();
		dictionaryFixed.Add("levelNumber", CampaignLevelIndex.GetLevelNumber(The.level).ToString());
		dictionaryFixed.Add("difficultyLevel", Localization.Get(difficultyLevel.ToString()));
		dictionaryFixed.Add("starCount", Utils.Multiply("*", starsCount));
		FriendInfo myInfo = Friends.GetMyInfo();
		if (myInfo != null)
		{
			dictionaryFixed.Add("username", myInfo.name);
		}
		else
		{
			dictionaryFixed.Add("username", Localization.Get("Username"));
		}
		Campaign maxUnlockedCampaign = ProgressLogic.GetMaxUnlockedCampaign();
		string imagePath = ShareFunctions.GetImageFolder() + "Win/" + maxUnlockedCampaign + "_" + starsCount + ".png";
		return new ShareObject(ShareActionTypes.Win, imagePath, dictionaryFixed)
		{
			CurrentLevelIndex = The.level.Index
		};
	}

	/// <summary>
	/// Set by Pause and cleared by Unpause once the count reaches zero, or by ResetPause.
	/// </summary>
	private static bool isPaused = false;

	/// <summary>
	/// Counts nested Pause calls; each Unpause takes one back.
	/// </summary>
	private static int pauseCount = 0;

	/// <summary>
	/// Defaults an undefined game kind to Campaign and keeps any other kind.
	/// </summary>
	public static void CheckGameKind()
	{
		if (The.gameKind == GameKind.Undefined)
		{
			The.gameKind = GameKind.Campaign;
		}
	}

	/// <summary>
	/// Bot mode and fake purchases switch together, and the time scale is then reapplied from
	/// GlobalSetup.
	/// </summary>
	private static void ToggleBot()
	{
		GlobalSetup.bot = !GlobalSetup.bot;
		GlobalSetup.fakePurchases = GlobalSetup.bot;
		Utils.SetTimeScale(GlobalSetup.GetTimeScale());
	}

	/// <summary>
	/// Key-down checks see only the frame of the press, so a press is caught only when this runs in
	/// that frame.
	/// </summary>
	public static void Cheats()
	{
		// This F2 check comes before the cheats gate, so developer mode can be turned on while
		// cheats are off.
		if (Utils.GetKeyDown(KeyCode.F2, true, true, true))
		{
			GlobalSetup.EnableDeveloper();
		}
		if (!GlobalSetup.cheats)
		{
			return;
		}
		// The plain F2 press toggles bot mode, and only when cheats are on.
		if (Utils.GetKeyDown(KeyCode.F2))
		{
			ToggleBot();
		}
		if (Utils.GetKeyDown(KeyCode.F5))
		{
			GlobalSetup.nguiEnabled = !GlobalSetup.nguiEnabled;
		}
		if (Utils.GetKeyDown(KeyCode.F6))
		{
			GlobalSetup.showFps = !GlobalSetup.showFps;
		}
		if (Utils.GetKeyDown(KeyCode.KeypadPlus))
		{
			// Keypad plus and minus multiply or divide the current speed by 1.5 within the clamp
			// range; for example, 1 becomes 1.5 and then 2.25. The result is stored in
			// GlobalSetup.defaultTimeScale and applied through GetTimeScale.
			GlobalSetup.defaultTimeScale = Mathf.Clamp(Time.timeScale * 1.5f, 0.011f, 99f);
			Utils.SetTimeScale(GlobalSetup.GetTimeScale());
		}
		else if (Utils.GetKeyDown(KeyCode.KeypadMinus))
		{
			GlobalSetup.defaultTimeScale = Mathf.Clamp(Time.timeScale / 1.5f, 0.01f, 100f);
			Utils.SetTimeScale(GlobalSetup.GetTimeScale());
		}
		// Pressing a shift key slows play to 0.1 or speeds it to 10; the near-zero check leaves a
		// paused game at scale 0 untouched.
		if (Input.GetKeyDown(KeyCode.LeftShift) && Math.Abs(Time.timeScale) > 0.0001f)
		{
			Utils.SetTimeScale(0.1f);
		}
		if (Input.GetKeyDown(KeyCode.RightShift) && Math.Abs(Time.timeScale) > 0.0001f)
		{
			Utils.SetTimeScale(10f);
		}
		// Releasing either shift key returns the scale to 1, not to the stored default.
		if ((Input.GetKeyUp(KeyCode.LeftShift) || Input.GetKeyUp(KeyCode.RightShift)) && Math.Abs(Time.timeScale) > 0.0001f)
		{
			Utils.SetTimeScale(1f);
		}
	}

	public static bool IsPaused()
	{
		return isPaused;
	}

	/// <summary>
	/// Drops all nested pauses at once and reapplies the configured time scale.
	/// </summary>
	public static void ResetPause()
	{
		pauseCount = 0;
		isPaused = false;
		Utils.SetTimeScale(GlobalSetup.GetTimeScale());
	}

	/// <summary>
	/// Each call adds one pause level and pauses the game, world map and main menu logic; time
	/// stops only while a level is being played.
	/// </summary>
	public static void Pause()
	{
		pauseCount++;
		if (pauseCount > 0)
		{
			GameLogic.Pause();
			WorldMapLogic.Pause();
			MainMenuLogic.Pause();
			if (IsGamePlaying())
			{
				Utils.SetTimeScale(0f);
			}
			isPaused = true;
		}
	}

	private static bool IsGamePlaying()
	{
		return The.gameLogic != null && The.gameLogic.IsGamePlaying();
	}

	/// <summary>
	/// Undoes one Pause; the resume and the time-scale restore happen only when the count reaches
	/// zero, so two Pause calls need two Unpause calls.
	/// </summary>
	public static void Unpause()
	{
		pauseCount--;
		if (pauseCount <= 0)
		{
			isPaused = false;
			GameLogic.Unpause();
			WorldMapLogic.Unpause();
			MainMenuLogic.Unpause();
			// The scale is restored only when Utils.IsPaused reports true.
			if (Utils.IsPaused())
			{
				Utils.SetTimeScale(GlobalSetup.GetTimeScale());
			}
		}
	}

	public static void BuyBooster(SpellKind spellKind, int i)
	{
		AddBoosterCount(spellKind, i);
	}

	/// <summary>
	/// Returns saved plus temporary boosters. Missing entries in both tables are added with 0 as a
	/// side effect, and with no progress loaded the result is 0.
	/// </summary>
	public static int GetBoosterCount(SpellKind spellKind)
	{
		if (The.progress == null)
		{
			return 0;
		}
		if (!The.progress.Boosters.ContainsKey(spellKind))
		{
			The.progress.Boosters[spellKind] = 0;
		}
		if (!TempBoosters.ContainsKey(spellKind))
		{
			TempBoosters.Add(spellKind, 0);
		}
		return (int)The.progress.Boosters[spellKind] + TempBoosters[spellKind];
	}

	/// <summary>
	/// With no game kind, every spell counts as available. Otherwise the highest unlocked level
	/// must reach the spell's entry in SpellSetup, and then the running game logic decides, so the
	/// answer is false outside a level.
	/// </summary>
	public static bool IsSpellAvailable(SpellKind spell)
	{
		if (The.gameKind == GameKind.Undefined)
		{
			return true;
		}
		if (The.progress == null)
		{
			return false;
		}
		CampaignLevelIndex maxUnlockedLevelAndCampaign = ProgressLogic.GetMaxUnlockedLevelAndCampaign();
		if (maxUnlockedLevelAndCampaign.levelIndex < SpellSetup.AvailableSpells[maxUnlockedLevelAndCampaign.campaign][spell])
		{
			return false;
		}
		if (The.gameLogic == null)
		{
			return false;
		}
		return The.gameLogic.IsSpellAvailable(spell);
	}

	/// <summary>
	/// A spell can be cast only with progress loaded, the spell available, and at least one saved
	/// or temporary booster.
	/// </summary>
	public static bool CanCastNow(SpellKind spell)
	{
		return The.progress != null && IsSpellAvailable(spell) && GetBoosterCount(spell) > 0;
	}

	/// <summary>
	/// Negative deltas spend temporary boosters first and then saved ones; positive deltas go to
	/// the saved count. Example: with 2 temporary, 5 saved and delta -3, the temporary count drops
	/// to 0, delta becomes -1, and the saved count becomes 4. GetBoosterCount is evaluated before
	/// TempBoosters is indexed below, so a missing key exists by then.
	/// </summary>
	public static void AddBoosterCount(SpellKind spellKind, int delta)
	{
		if (delta < 0 && TempBoosters.ContainsKey(spellKind))
		{
			int num = TempBoosters[spellKind];
			int num2 = -delta;
			if (-delta > num)
			{
				num2 = num;
			}
			TempBoosters[spellKind] -= num2;
			delta += num2;
		}
		// The saved count takes what is left of delta; the remaining temporary boosters stay apart.
		int boosterCount = GetBoosterCount(spellKind) - TempBoosters[spellKind];
		The.progress.Boosters[spellKind] = boosterCount + delta;
		// Progress is saved only when the saved count changed; a cost fully covered by temporary
		// boosters leaves delta at 0 and skips the save.
		if (delta != 0)
		{
			Saves.SaveProgress();
		}
		BoosterButton.UpdateBoosterButton(spellKind);
	}

	/// <summary>
	/// Changes only the temporary count, so nothing is saved.
	/// </summary>
	public static void AddTempBooster(SpellKind spellKind, int delta)
	{
		if (!TempBoosters.ContainsKey(spellKind))
		{
			TempBoosters.Add(spellKind, 0);
		}
		TempBoosters[spellKind] += delta;
		BoosterButton.UpdateBoosterButton(spellKind);
	}

	/// <summary>
	/// Sets every temporary count to zero but keeps the keys, and refreshes each booster button.
	/// The keys are copied into a list first so the loop does not enumerate the collection it
	/// writes to.
	/// </summary>
	public static void ClearTempBoosters()
	{
		foreach (SpellKind item in new List<SpellKind>(TempBoosters.Keys))
		{
			TempBoosters[item] = 0;
			BoosterButton.UpdateBoosterButton(item);
		}
	}

	/// <summary>
	/// Temporary boosters kept apart from saved progress and never saved in this class.
	/// </summary>
	private static DictionaryFixed<SpellKind, int> TempBoosters = new DictionaryFixed<SpellKind, int>();

	private static Action sk;

	/// <summary>
	/// Ruby rewards apply only when the partner config disables real-money purchases. The player
	/// gets an every-win amount from the campaign table at the level index, plus a one-time amount
	/// when justCompleted is true, each with its own popup.
	/// </summary>
	internal static void ApplyReward(LevelConfig level, bool justCompleted = false)
	{
		if (PartnerSetup.currentPartnerConfig.realMoneyPurchaseDisabled)
		{
			int num = GoldSetup.RubyRewardForMissionEveryWin[level.Campaign].GetIntValue(level.Index);
			Wealth.Add(WealthType.RUBIES, num, TransactionType.BonusIncome);
			ConfirmPopup.ShowPopup(string.Format(Localization.Get("RewardEveryWin"), num + " [ruby]"));
			Debug.Log("RewardEveryWin " + num);
			if (justCompleted)
			{
				int num2 = GoldSetup.RubyRewardForMissionOnce[level.Campaign].GetIntValue(level.Index);
				Wealth.Add(WealthType.RUBIES, num2, TransactionType.BonusIncome);
				ConfirmPopup.ShowPopup(string.Format(Localization.Get("RewardOnce"), num2 + " [ruby]"));
				Debug.Log("RewardOnce " + num2);
			}
		}
	}

	/// <summary>
	/// In campaigns, once failures reach the fail interval, the limit grows by the bonus for each
	/// full interval failed, up to 3 steps. Example: limit 20, interval 3, bonus 0.5 and 7 failures
	/// give 7/3 = 2.33, truncated to 2, so the result is 20 × 2 = 40; 10 failures are capped at 3
	/// steps, giving 50.
	/// </summary>
	public static int GetLimitUsingDynamicDifficulty(LevelConfig level, int limit)
	{
		if (The.gameKind == GameKind.Campaign)
		{
			LevelConfig levelConfig = level;
			float value = CampaignConfig.GetCampaign(levelConfig.Campaign).DynamicDifficultyFailInterval.GetValue(levelConfig.Index);
			int timesFailed = ProgressLogic.GetLevelProgress(levelConfig.Campaign, levelConfig.Index).TimesFailed;
			if ((float)timesFailed >= value)
			{
				float value2 = CampaignConfig.GetCampaign(levelConfig.Campaign).DynamicDifficultyBonus.GetValue(levelConfig.Index);
				return (int)((float)limit * (1f + value2 * (int)Mathf.Min((float)timesFailed / value, 3f)));
			}
		}
		return limit;
	}

	/// <summary>
	/// Counts one more failure for the current campaign level, creating its progress entry if it is
	/// missing, and saves to the server; this count drives GetLimitUsingDynamicDifficulty.
	/// </summary>
	public static void UpdateTimesFailed()
	{
		if (The.gameKind == GameKind.Campaign)
		{
			CampaignProgress campaignProgress = ProgressLogic.GetCampaignProgress(The.level.Campaign);
			LevelProgress value;
			if (!campaignProgress.levelProgress.TryGetValue(The.level.Index, out value))
			{
				value = new LevelProgress(0);
				campaignProgress.levelProgress[The.level.Index] = value;
			}
			value.TimesFailed++;
			Saves.SaveProgressToServer();
		}
	}
}
