/*
 * Holds process-wide game settings as static fields and resolves the project configuration once.
 * SetProjectConfig and CheckProjectSettings both lead to SetProjectConfigRaw. That method stores a
 * config, derives gameId and sets the device ID only while none is stored, and it refreshes
 * platform on every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class GlobalSetup
{
	internal static HashSet<Campaign> AllowedCampaigns = new HashSet<Campaign>
	{
		Campaign.FirstCampaign
	};
	
	public static float defaultTimeScale = 1f;
	public static float botTimeScale = 10f;
	public static bool alphaAnimations = true;
	public static string gameId = String.Empty;
	
	internal static string deviceID;
	public static bool fakeFriends;
	internal static bool allowFullScreen = true;
	internal static bool allowScreenShots = true;
	internal static bool alphaAnimationsPopups = true;
	public static bool cheats;
	public static bool saveAutoMerge = true;
	public static bool pauseOnLostFocus;
	public static BuildTargetGroupDaldeRio platform;
	public static bool showFps = false;
	public static bool nguiEnabled = true;
	public static bool fakePurchases = false;
	
	internal static bool bot;
	
	internal static bool showLog;
	internal static bool developer;
	
	public static ProjectConfig projectConfig {get; private set;}
	
	public static bool ShowPremiumAndAdsPopup()
	{
		return ShowAds();
	}
	
	public static bool IsVipEnabled()
	{
		return false;
	}

	public static bool ShowAds()
	{
		return false;
	}
	
	public static bool ShowTutorial()
	{
		return false;
	}

	public static bool SpawnBigTextOnStar()
	{
		return true;
	}

	public static float GetTimeScale()
	{
		// With bot set, time runs at botTimeScale (10 by default) instead of 1.
		return bot ? botTimeScale : defaultTimeScale;
	}
	
	public static void SetProjectConfig(ProjectConfig config)
	{
		// Only the first config is kept, and later calls still run the check. If null is passed,
		// CheckProjectSettings then loads the ProjectConfig resource.
		if (projectConfig == null)
		{
			SetProjectConfigRaw(config);
		}
		CheckProjectSettings();
	}

	private static void SetProjectConfigRaw(ProjectConfig config)
	{
		if (projectConfig == null)
		{
			projectConfig = config;
			if (projectConfig != null)
			{
				var bundleParts = projectConfig.bundleID.Split('.');
				// Takes the first three characters of the bundle ID's last dot-separated part, so
				// "a.b.puzzle" gives "puz". A last part shorter than three characters makes
				// Substring throw.
				var gameIdCandidate = bundleParts.Last().Substring(0, 3);
			
				Debug.Log("Game Identifier:" + gameIdCandidate);
			    
				gameId = gameIdCandidate;
			}
			Integration.SetDeviceID();
		}
				
		platform = Utils.GetPlatform();
	}

	internal static void CheckProjectSettings()
	{
		if (projectConfig == null)
		{
			SetProjectConfigRaw(((Resources.Load("ProjectConfig", typeof (Transform)) as Transform)).GetComponent<ProjectConfig>());
		}
	}

	public static void EnableDeveloper()
	{
		showLog = true;
		developer = true;
		// Also writes into the shared current partner config.
		PartnerSetup.currentPartnerConfig.profilesEnabled = true;
		PartnerSetup.currentPartnerConfig.keyOptionsEnabled = true;
		PartnerSetup.currentPartnerConfig.fullMultiplayer = true;
		PartnerSetup.currentPartnerConfig.multiplayerDisabled = false;
	}
}
