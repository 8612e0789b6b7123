using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The campaign levels. Each is a resource holding the level as the editor saves it
/// (LevelConfig.Serialize); Check loads them into the campaigns of CampaignSetup.
/// </summary>
public class AllLevels : MonoBehaviour
{
    /// <summary>
    /// Resource names of the levels in map order, for example "Levels/FirstCampaign01". A level
    /// goes to the campaign its file names, and its index is its place among that campaign's
    /// levels here, from 1.
    /// </summary>
    public List<string> levelFiles = new List<string>();

    /// <summary>
    /// Levels already loaded, by resource name. Static like the campaign lists they are put in, so
    /// a later map load finds them there and adds and fixes nothing twice.
    /// </summary>
    static DictionaryFixed<string, LevelConfig> loadedLevels = new DictionaryFixed<string, LevelConfig>();

    /// <summary>
    /// Parent of the level objects, kept across scene loads so The.level stays valid in the Game
    /// scene.
    /// </summary>
    static GameObject levelsHolder;

    public void Check()
    {
        DictionaryFixed<Campaign, int> levelCounts = new DictionaryFixed<Campaign, int>();

        foreach (string levelFile in levelFiles)
        {
            LevelConfig level = GetLevel(levelFile);
            if (level == null)
            {
                continue;
            }

            CampaignConfig campaignConfig = CampaignConfig.GetCampaign(level.Campaign);
            if (campaignConfig == null)
            {
                continue;
            }

            int index = 1;
            if (levelCounts.ContainsKey(level.Campaign))
            {
                index = levelCounts[level.Campaign] + 1;
            }
            levelCounts[level.Campaign] = index;

            if (!campaignConfig.Levels.Contains(level))
            {
                level.Index = index;
                level.CheckAndFix();
                level.NormalizeName();
                campaignConfig.Levels.Add(level);
            }
        }
    }

    /// <summary>
    /// The level loaded earlier from this resource, or the level loaded now; null, with an error
    /// logged, when the resource is missing or unreadable.
    /// </summary>
    static LevelConfig GetLevel(string levelFile)
    {
        LevelConfig level;
        if (loadedLevels.TryGetValue(levelFile, out level) && level != null)
        {
            return level;
        }

        TextAsset textAsset = Resources.Load(levelFile) as TextAsset;
        if (textAsset == null)
        {
            Debug.LogError("Level not found: " + levelFile);
            return null;
        }

        if (levelsHolder == null)
        {
            levelsHolder = new GameObject("AllLevels");
            DontDestroyOnLoad(levelsHolder);
        }

        GameObject levelObj = new GameObject(levelFile);
        levelObj.transform.parent = levelsHolder.transform;
        level = levelObj.AddComponent<LevelConfig>();
        try
        {
            LevelConfig.Deserialize(textAsset.text, level);
        }
        catch (Exception ex)
        {
            Debug.LogError("Cannot read level " + levelFile + ": " + ex);
            Destroy(levelObj);
            return null;
        }

        loadedLevels[levelFile] = level;
        return level;
    }
}
