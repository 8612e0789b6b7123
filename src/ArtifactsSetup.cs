/*
 * Builds a fixed lookup from each artifact kind to its configuration once, in the static
 * constructor, and exposes it through a public static field. Each entry sets only its icon, prices
 * and a few limits; every field left out keeps the default declared on ArtifactsConfig.
 */
using System;
using System.Collections.Generic;

public static class ArtifactsSetup
{
    /// <summary>
    /// Filled on the first access to ArtifactsSetup; nothing here copies it, so any caller that
    /// changes an entry changes it for all readers.
    /// </summary>
    public static Dictionary<ArtifactKind, ArtifactsConfig> Artifacts;
    static ArtifactsSetup()
    {
        // Dictionary.Add throws on a repeated key, so each kind can appear only once in this list.
        Dictionary<ArtifactKind, ArtifactsConfig> artifacts = new Dictionary<ArtifactKind, ArtifactsConfig>();
        // UnlockerRuby sets no UpgradeCostGold, so it keeps the default of 0, unlike the 100 given
        // to the next five kinds.
        artifacts.Add(ArtifactKind.UnlockerRuby, new ArtifactsConfig()
        {
            Icon = "UnlockerRuby",
            SellPriceGold = 1,
            MonsterDrop = new Dictionary<MonsterKind, lfloat>()
        }
        );
        artifacts.Add(ArtifactKind.Crown, new ArtifactsConfig()
        {
            Icon = "Crown",
            SellPriceGold = 1,
            UpgradeCostGold = 100,
            MonsterDrop = new Dictionary<MonsterKind, lfloat>()
        }
        );
        artifacts.Add(ArtifactKind.DeadlyRuby, new ArtifactsConfig()
        {
            Icon = "DeadlyRuby",
            SellPriceGold = 1,
            UpgradeCostGold = 100,
            MonsterDrop = new Dictionary<MonsterKind, lfloat>()
        }
        );
        artifacts.Add(ArtifactKind.Ring, new ArtifactsConfig()
        {
            Icon = "Ring",
            SellPriceGold = 1,
            UpgradeCostGold = 100,
            MonsterDrop = new Dictionary<MonsterKind, lfloat>()
        }
        );
        artifacts.Add(ArtifactKind.Ruby, new ArtifactsConfig()
        {
            Icon = "Ruby",
            SellPriceGold = 1,
            UpgradeCostGold = 100,
            MonsterDrop = new Dictionary<MonsterKind, lfloat>()
        }
        );
        artifacts.Add(ArtifactKind.RubyRing, new ArtifactsConfig()
        {
            Icon = "RubyRing",
            SellPriceGold = 1,
            UpgradeCostGold = 100,
            MonsterDrop = new Dictionary<MonsterKind, lfloat>()
        }
        );
        // The only entry with an expiry and a level cap of 1: TimeSpan.FromDays(1).TotalSeconds
        // gives 86400 seconds, so the artifact lasts one day, while the other entries leave
        // ExpireSeconds null.
        artifacts.Add(ArtifactKind.UltimateRuby, new ArtifactsConfig()
        {
            Icon = "UltimateRuby",
            SellPriceGold = 1,
            MaxArtifactLevel = 1,
            MonsterDrop = new Dictionary<MonsterKind, lfloat>(),
            ExpireSeconds = (float)TimeSpan.FromDays(1).TotalSeconds,
        }
        );
        Artifacts = artifacts;
    }
}

public class ArtifactsConfig
{
    public string Icon;
    #region Config
    public int BuyPriceGold = 1000;
    /// <summary>
    /// Ignores the level and returns the flat BuyPriceGold, so level 1 and level 10 both cost 1000
    /// unless BuyPriceGold is set otherwise.
    /// </summary>
    internal int GetArtifactBuyPrice(int artifactLevel)
    {
        return BuyPriceGold;
    }
    
    internal lfloat ShopArtifactLevelMax;
    internal lfloat ShopArtifactLevelMin;
    internal lfloat RandomWeight;
    public int SellPriceGold;
    public bool CanSell = false;
    public int BuyPriceRuby;
    public int UpgradeCostGold = 0;
    public lfloat UpgradeProbability;
    public float DurabilityLifeTime = 3600;
    public int MaxArtifactLevel = 10;
    public lfloat RepairCostRubies;
    public lfloat RepairCostGold;
    public Dictionary<MonsterKind, lfloat> MonsterDrop = new Dictionary<MonsterKind, lfloat>();
    public float? ExpireSeconds;
    public Action<Artifact> OnCollectCallback;
    public bool Obsolete;
    #endregion
}
