/*
 * Runs an in-game level editor as an immediate-mode GUI: a row of tabs picks a mode each frame,
 * and that mode draws help, creation, loading, publishing or the editing surface. Levels are read
 * once from JSON files in a local folder into a static cache keyed by name, and created or edited
 * levels are written back to that folder. Starting a play test stores the level in a static field
 * and keeps its object across the scene change, so Start can reopen it in edit mode when the
 * editor scene comes back.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.IO;
public class RuntimeLevelEditor : MonoBehaviour
{
    const string levelsDirectory = "Levels";
    public GUISkin skin;

    /// <summary>
    /// Tab labels rebuilt by UpdateTexts; their order must match the enum, because the selected
    /// index is cast straight back to LevelEditorMenu.
    /// </summary>
    private static string[] menuNames;
    LevelEditorMenu currentMode;
   
    Vector2 loadScroll;
    GUIStyle wordWrap = null;

    #region New level
    int numberOfColumns = 9;
    int numberOfRows = 9;
    string author = string.Empty;
    string authorEmail = string.Empty;
    string description = string.Empty;
    #endregion

    private LevelConfig level;
    /// <summary>
    /// Static so it outlives the editor scene: Play sets it before loading the test scene, and
    /// Start restores it afterwards.
    /// </summary>
    static LevelConfig prevLevel;

    /// <summary>
    /// Static cache keyed by FullName; once built, LoadLevels returns early, so files added to the
    /// folder later in the session are not read.
    /// </summary>
    static Dictionary<string, LevelConfig> loadedLevels;
    void Start()
    {
        The.gameKind = GameKind.Editor;
        ServerLevels.error = string.Empty;
        // Empty handlers go in before Integration.Init, so these callbacks do nothing while the
        // editor runs.
        IntegrationCallbacks.OnProgressReady = () => { };
        IntegrationCallbacks.OnLoginFailed = (s) => { };
        IntegrationCallbacks.OnConnectionFailed = (s) => { };
        IntegrationCallbacks.OnLoadFromBackup = () => { };
        IntegrationCallbacks.OnFriendsReceived = () => { };
        IntegrationCallbacks.OnPaymentSystemInit = () => { };
        Integration.Init();

        currentMode = LevelEditorMenu.Help;
        LoadLevels();
        // Coming back from a play test reopens the level that was being tested instead of the help
        // page.
        if (prevLevel != null)
        {
            level = prevLevel;
            currentMode = LevelEditorMenu.Edit;
        }
        else if (level != null)
        {
            currentMode = LevelEditorMenu.Edit;
        }

        UpdateTexts();
    }

    void UpdateTexts()
    {
        List<string> list = new List<string>();
        // Labels come from localization keys made of Editor plus the enum name, e.g. EditorHelp.
        foreach (LevelEditorMenu val in Enum.GetValues(typeof (LevelEditorMenu)))
        {
            // With no level open the loop stops at Edit, so Edit and every value after it in enum
            // order get no tab.
            if (level == null && val == LevelEditorMenu.Edit)
            {
                break;
            }
            
            string key = String.Format("Editor{0}", val);
            list.Add(Localization.Get(key));
        }
        menuNames = list.ToArray();
    }

    void OnGUI()
    {
        GUI.skin = skin;
        // The word-wrapping label style needs GUI.skin, which is only usable inside OnGUI, so it
        // is made lazily on the first call.
        if (wordWrap == null)
        {
            wordWrap = new GUIStyle(GUI.skin.label);
            wordWrap.wordWrap = true;
        }
        GUILayout.BeginVertical();
        {
            GUILayout.BeginHorizontal();
            
            LevelEditorMenu in_val = currentMode;
            currentMode = (LevelEditorMenu) GUILayout.SelectionGrid((int) currentMode, menuNames,
                menuNames.Length);
            if (in_val != currentMode && currentMode == LevelEditorMenu.Load)
            {
                Utils.SetFullscreen(true);
                LoadLevels();
            }

            if (in_val != currentMode && in_val == LevelEditorMenu.Publish)
            {
                // Leaving the publish tab clears the last server error so it is not shown on the
                // next visit.
                ServerLevels.error = string.Empty;
            }
            if (in_val != currentMode && currentMode == LevelEditorMenu.Quit)
            {
                ScenesLogic.SetCampaignGameType();
            }

            if (in_val != currentMode && currentMode == LevelEditorMenu.Play && level != null)
            {
                Play(level);
            }
            GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();
            switch (currentMode)
            {
                case LevelEditorMenu.Help:
                    Help();
                    break;
                case LevelEditorMenu.Create:
                    CreateMenu();
                    break;
                case LevelEditorMenu.Load:
                    LoadMenu();
                    break;
                case LevelEditorMenu.Publish:
                    PublishMenu();
                    break;
                case LevelEditorMenu.Quit:
                    break;
                case LevelEditorMenu.Edit:
                    if (level != null)
                    {
                        // The save callback handed to the editor writes the current level to disk
                        // through Save.
                        EditorGui.DrawEditor(level,
                            new Vector2(Screen.width, Screen.height),
                            GetTexture2D, GamePrefabs.instance,
                            () => { Save(level); }, 30, skin);
                    }
                    break;
            }
        }
        GUILayout.EndVertical();
    }

    void LoadLevels()
    {
        // Runs at most once per session, as loadedLevels is static and never reset here.
        if (loadedLevels != null)
        {
            return;
        }
        loadedLevels = new Dictionary<string, LevelConfig>();

        try
        {
            if (!Directory.Exists(levelsDirectory))
            {
                Directory.CreateDirectory(levelsDirectory);
            }
            var files = Directory.GetFiles(levelsDirectory);
            foreach (var fileName in files)
            {
                // Each file has its own try, so one unreadable or malformed level is logged and
                // skipped while the rest still load.
                try
                {
                    
                    var str = File.ReadAllText(fileName);
                    AddLoadedLevel(str);
                }
                catch (Exception ex)
                {
                    Debug.LogError(ex);
                }
            }
        }
        catch (Exception ex)
        {
            Debug.LogError(ex);
        }
    }

    static string GetLevelKey(int i)
    {
        return   "Level" + i;
    }

    void Save(LevelConfig level)
    {
        #region Pack
        // BeforeSave is called before Serialize, so whatever it updates on the level is part of
        // the written JSON.
        level.BeforeSave();

        var writeAllText = level.Serialize();
        if (!Directory.Exists(levelsDirectory))
        {
            Directory.CreateDirectory(levelsDirectory);
        }
        // A level with id 7 is written to 7.json in the Levels folder; File.CreateText overwrites
        // an existing file, so saving again replaces its contents.
        var filename = Path.Combine(levelsDirectory, level.id + ".json");
        StreamWriter writer = File.CreateText(filename);
        writer.Write(writeAllText);
        writer.Close();
        #endregion
    }

    LevelConfig AddLoadedLevel(string writeAllText)
    {
        #region Init 

        // Each level lives on its own GameObject kept across scene loads, so cached levels stay
        // valid after a play test returns to the editor.
        GameObject levelObj = new GameObject();
        DontDestroyOnLoad(levelObj);
        LevelConfig l = levelObj.AddComponent<LevelConfig>();
        LevelConfig.Deserialize(writeAllText, l);
        {
            int exc = 0;
            // On a FullName clash with an already cached level, a new random uid is assigned and
            // checked again; after 102 tries it gives up and returns null, leaving the level out
            // of the cache.
            while (loadedLevels.ContainsKey(l.FullName))
            {
                l.AssignRandomUid();
                if (exc++ > 100)
                {
                    Debug.LogError("Cannot assign unique id for level " + l.FullName);
                    return null;
                }
            }
        }

        levelObj.name = l.FullName;
        loadedLevels.Add(l.FullName, l);
        #endregion
        return l;
    }

    void LoadMenu()
    {
        // Each cached level becomes a button labelled with its FullName; pressing it opens that
        // level for editing.
        loadScroll = GUILayout.BeginScrollView(loadScroll);
        if (loadedLevels.Count > 0)
        {
            foreach (var lvl in loadedLevels)
            {
                if (GUILayout.Button(lvl.Key))
                {
                    LoadLevel(lvl.Value);
                }
            }
        }
        else
        {
            GUILayout.Label(Localization.Get("EditorNoLevels"));
        }
        GUILayout.EndScrollView();
    }

    void LoadLevel(LevelConfig l)
    {
        level = l;
        level.CheckAndFix();
        OnLevelLoaded();
        // Rebuilt because the Edit tab only appears once a level is open.
        UpdateTexts();
    }

    void CreateMenu()
    {
        EditorGui.StringField("LevelAuthor", ref author, null, x =>
        {
            return Utils.LimitLength(x, 40);
        });
        EditorGui.StringField("LevelAuthorEmail", ref authorEmail, null, x =>
        {
            return Utils.LimitLength(x, 50);
        });
        EditorGui.StringField("LevelDescription", ref description, null, x =>
        {
            return Utils.LimitLength(x, 200);
        });
        // Grid size is clamped to 1..9 in both directions, so typing 12 columns gives 9.
        EditorGui.IntField("EditorNumberOfColumns", ref numberOfColumns, null, x => Mathf.Clamp(x, 1, 9));
        EditorGui.IntField("EditorNumberOfRows", ref numberOfRows, null, x => Mathf.Clamp(x, 1, 9));
        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
        if (GUILayout.Button(Localization.Get("LevelCreateButton")))
        {
            level = EditorGui.CreateNewLevel(numberOfRows, numberOfColumns);
            level.author = author;
            level.authorEmail = authorEmail;
            level.description = description;
            // A fresh random uid, campaign FirstCampaign and index 1 are set before FullName is
            // used as the cache key.
            level.AssignRandomUid();
            level.Campaign = Campaign.FirstCampaign;
            level.Index = 1;
            level.CheckAndFix();
            // Dictionary.Add throws if that FullName is already cached; unlike AddLoadedLevel, no
            // new uid is tried here.
            loadedLevels.Add(level.FullName, level);
            Save(level);
            OnLevelLoaded();
            UpdateTexts();
            Utils.SetFullscreen(true);
        }
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
    }

    void OnLevelLoaded()
    {
        DontDestroyOnLoad(level.gameObject);
        currentMode = LevelEditorMenu.Edit;
        EditorGui.OnLevelChanged(level);
    }
    private static void Play(LevelConfig level)
    {
        prevLevel = level;
        DontDestroyOnLoad(level.gameObject);
        // prevLevel is set before the scene load so Start can pick the level up again on return.
        ScenesLogic.LoadEditorLevel(level);
    }
    
    /// <summary>
    /// Makes a preview texture from the prefab's sprite. When the root has no SpriteRenderer, a
    /// temporary instance is searched in its children and destroyed in finally, whatever the
    /// outcome.
    /// </summary>
    private Texture2D GetTexture2D(GameObject prefab)
    {
        GameObject temp = null;
        try
        {
            var sr = prefab.GetComponent<SpriteRenderer>();
            if (sr == null)
            {
                temp = Instantiate(prefab) as GameObject;
                sr = temp.GetComponentInChildren<SpriteRenderer>();
            }
            if (sr == null)
            {
                return null;
            }
            Sprite sprite = sr.sprite;
            int width = Mathf.RoundToInt(sprite.rect.width);
            int height = Mathf.RoundToInt(sprite.rect.height);
            var t2d = new Texture2D(width, height);
            // Pixels are copied from the sprite's region of its texture; GetPixels throws if the
            // texture is not readable, which ends in the catch and returns null.
            var colors = sprite.texture.GetPixels((int)sprite.textureRect.x, (int)sprite.textureRect.y, width, height);
            t2d.SetPixels(colors);
            t2d.Apply();
            return t2d;
        }
        catch(Exception ex)
        {
            Debug.LogError(prefab.name + " " + ex);
            return null;
        }
        finally
        {
            if (temp != null)
            {
                DestroyImmediate(temp);
            }
        }
    }

    void PublishMenu()
    {
        GUILayout.BeginVertical();
        
        int textsNum;
        // The number of text lines comes from localization; if it fails to parse, textsNum stays 0
        // and no lines are drawn.
        int.TryParse(Localization.Get("EditorPublishTextNum"), out textsNum);
        for (int i = 0; i < textsNum; i++)
        {
            GUILayout.Label(Localization.Get(String.Format("EditorPublishText{0}", i)), wordWrap);
        }
        
        // The button is hidden while a send is running, so a second publish cannot start until it
        // ends.
        if (ServerLevels.sending)
        {
            GUILayout.Label(Localization.Get("EditorPublishing"));
        }
        else
        {
            GUILayout.BeginHorizontal();
            GUILayout.FlexibleSpace();
            if (GUILayout.Button(Localization.Get("EditorPublishButton")))
            {
                ServerLevels.Publish(level);
            }
            GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();
            GUILayout.Label(ServerLevels.error, wordWrap);
           
        }
        GUILayout.EndVertical();
    }

    void Help()
    {
        GUILayout.BeginVertical();

        int textsNum;
        // Same pattern as PublishMenu: EditorHelpTextNum gives the line count, then
        // EditorHelpText0 onward are drawn.
        int.TryParse(Localization.Get("EditorHelpTextNum"), out textsNum);
        for (int i = 0; i < textsNum; i++)
        {
            GUILayout.Label(Localization.Get(String.Format("EditorHelpText{0}", i)), wordWrap);
        }
        GUILayout.BeginHorizontal();
        // Opens a fixed external help page.
        if (GUILayout.Button(Localization.Get("EditorHelpLink")))
        {
            Utils.OpenURL("http://studio.example/russian-forum/viewtopic.php?f=4&t=45");
        }
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
        GUILayout.EndVertical();
    }

    
}
