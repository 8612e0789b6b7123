/*
 * Runs the world map scene. On startup it registers itself as the shared instance and wires the
 * integration callbacks. It then loads or creates the save, hooks up the close and play buttons,
 * sizes the map and its scroll bars, scrolls to the player's next level and places avatars of the
 * player and friends on level buttons. Friend placement goes through a static cache keyed by
 * campaign and then by uid, so a later placement can show an avatar on both its previously cached
 * button and its new one. Scroll bar callbacks turn bar values into map scroll percentages, and
 * static setters let other code move the bars. Each frame it checks cheat keys.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WorldMapLogic : MonoBehaviour {
    static WorldMapLogic instance;

    public UIButton Close;
    public UIButton PlayButton;
    public CampaignMapUnity CampaignsMap;
    public UIScrollBar verticalScrollBar;
    public UIScrollBar horizontalScrollBar;
    public FriendButtonUnity MapFriendPrefab;
    public FriendButtonUnity MapMePrefab;
    public List<PrefabConfig> prefabConfig;

    public bool scrollToLevelOnClick;
    public AllLevels levelsPrefab;

    /// <summary>
    /// While true, VerticalScroll and HorizonatalScroll ignore bar changes and leave the map where
    /// it is.
    /// </summary>
    internal bool ignoreCallbacks = false;

    List<LevelButtonNewUnity> levelButtonsList = new List<LevelButtonNewUnity>();

    /// <summary>
    /// Maps a campaign to a table of friend uid to level index, holding the last level each avatar
    /// was placed at. It is static, so it outlives a single map object and is still filled when the
    /// map scene loads again.
    /// </summary>
    static DictionaryFixed<Campaign, DictionaryFixed<string, int>> friendsPositions = new DictionaryFixed<Campaign, DictionaryFixed<string, int>>();

    /// <summary>
    /// Static, so the delayed login or invite prompt is scheduled only while this is false, that
    /// is, until one delayed callback has run in the current process.
    /// </summary>
    public static bool shownInviteFriends = false;

    public static void  SetInstance(WorldMapLogic newInstance) {
        instance = newInstance;
    }

    public static WorldMapLogic  GetInstance() {
        return instance;
    }

    /// <summary>
    /// The shared instance is cleared only if it still points at this object, so destroying an
    /// older map does not wipe the registration made by a newer one.
    /// </summary>
    void  OnDestroy() {
        if (GetInstance() == this) {
            SetInstance(null);
        }
    }

    void  Awake() {
        GlobalLogic.CheckGameKind();
        GlobalLogic.ResetPause();
        SetInstance(this);
        GlobalSetup.CheckProjectSettings();
        PrefabLibrary.Add(prefabConfig);
        Music.Play(MusicTrackKind.Map);

        if (levelsPrefab != null) {
            levelsPrefab.Check();
        } else {
            Debug.LogError("All levels = null!");
        }

        // The callbacks are assigned before Integration.Init() so that any of them raised during
        // or after initialization reach this map.
        IntegrationCallbacks.OnProgressReady = this.OnAuthorizationSuccessSaveReady;
        IntegrationCallbacks.OnLoginFailed = this.OnLoginFailed;
        IntegrationCallbacks.OnConnectionFailed = this.OnConnectionFailed;
        IntegrationCallbacks.OnRubiesChanged = () => { GuiBase.UpdateResourceListeners(ResourceType.Ruby, "IntegrationCallbacks.OnRubiesChanged - WorldMapLogic"); };
        IntegrationCallbacks.OnLoadFromBackup = this.OnLoadFromBackup;
        IntegrationCallbacks.OnFriendsReceived = this.OnFriendsReceived;
        IntegrationCallbacks.OnPaymentSystemInit = this.OnPaymentSystemInit;
        IntegrationCallbacks.ShowGiftsAndBonusesPopup = GlobalLogic.ShowGiftsAndBonusesPopup;

        Integration.Init();
        GlobalLogic.ClearTempBoosters();
        // The save is loaded before the progress queries below pick the current level, campaign
        // and scroll target.
        Saves.LoadSaveOrCreateNew();

        UIEventListener.Get(Close.gameObject).onClick = OnClose;
        UIEventListener.Get(PlayButton.gameObject).onClick = delegate(GameObject a) {
            Debug.Log("Dolzhna bitj zagruzka novogo urovnja!");
            ScenesLogic.LoadNextUnlockedLevel();
        };
        levelButtonsList = CampaignsMap.GetLevelButtonList();

        // A current level that is already set is kept. Only when none is set does the next
        // unlocked level become current.
        if (The.level == null) {
            The.level = ProgressLogic.GetNextUnlockedLevel();
        }

        SetCurrentCampaign(ProgressLogic.GetMaxUnlockedCampaign());
        CampaignsMap.SetCollider();
        ScreenManager sm = GetComponent<ScreenManager>();
        // ResizeScreen runs on every screen size change and also once directly, so the map and bar
        // sizes are set before the first scroll.
        sm.onScreenSizeChanged = new OnScreenSizeChange(ResizeScreen);
        ResizeScreen();
        ScrollToNextLevel();

        // Scroll bars the map's scroll type does not use are hidden. Both and BothVertical keep
        // both bars.
        switch (CampaignsMap.mapScrollType) {
        case MapScrollType.None:
            if (horizontalScrollBar != null) {
                NGUITools.SetActive(horizontalScrollBar.gameObject, false);
            }
            if (verticalScrollBar != null) {
                NGUITools.SetActive(verticalScrollBar.gameObject, false);
            }

            break;

        case MapScrollType.Horizontal:
            if (verticalScrollBar != null) {
                NGUITools.SetActive(verticalScrollBar.gameObject, false);
            }
            break;

        case MapScrollType.Vertical:
            if (horizontalScrollBar != null) {
                NGUITools.SetActive(horizontalScrollBar.gameObject, false);
            }
            break;

        case MapScrollType.Both:
            break;

        case MapScrollType.BothVertical:
            break;
        }

        LevelButtonNewUnity.ClearFriendsOnMap();
        AddFriendsToMap();

        if (!shownInviteFriends) {
            // The delayed callback sets the flag itself. It then shows the login popup first when
            // login is possible, with the invite popup chained from the login popup's first
            // callback. Otherwise it shows the invite popup directly.
            UIUtils.SetTimeout(()=> {
                shownInviteFriends = true;

                if (Auth.CanLogin()) {
                    LoginPopup.ShowPopup(() => {
                        InviteFriendsSimplePopup.ShowPopup();
                    }, null);

                } else {
                    InviteFriendsSimplePopup.ShowPopup();  
                }
            }
            , 1500);
        }
    }

    public void  SetCurrentCampaign(Campaign campaign) {
        Debug.Log("Current worldmap campaign (retro):" + campaign);
    }

    void  OnClose(GameObject go) {
        ScenesLogic.LoadMenu();
    }

    /// <summary>
    /// Does nothing without progress. If there is no current level, or its campaign or the whole
    /// game is complete, it goes to the map's final dot. With no final dot it goes to the level
    /// just before the highest unlocked one; for example, max unlocked (campaign, 10) gives
    /// (campaign, 9). Otherwise it goes to the highest unlocked level. All of these jumps are
    /// instant.
    /// </summary>
    void  ScrollToNextLevel() {
        if (The.progress != null) {
            if (The.level == null) {
                The.level = ProgressLogic.GetNextUnlockedLevel();
            }

            CampaignLevelIndex cli = ProgressLogic.GetMaxUnlockedLevelAndCampaign();

            if (The.level == null || ProgressLogic.IsCampaignCompleted(The.level.Campaign) || ProgressLogic.IsGameCompleted()) {
                GameObject finalDot = CampaignsMap.FinalDot;

                if (finalDot == null) {
                    CampaignLevelIndex prevCl = new CampaignLevelIndex(cli.campaign, cli.levelIndex - 1);

                    ScrollToLevel(prevCl, true);
                } else {
                    CampaignsMap.SetScrollAbsolute(finalDot.transform.position, true);
                }
            } else {
                ScrollToLevel(cli, true);
            }
        }
    }

    /// <summary>
    /// Lookup is by closest index, not exact match, so a position without its own button can still
    /// resolve to a nearby one.
    /// </summary>
    internal LevelButtonNewUnity GetLevelButton(CampaignLevelIndex campaignLevelIndex, int subIndex = 0) {
        return LevelButtonNewUnity.FindButtonByClosestIndex(campaignLevelIndex, subIndex, levelButtonsList);
    }

    internal float GetCurrentMapXOffset() {
        return CampaignsMap.GetCurrentMapXOffset();
    }

    internal float GetCurrentMapYOffset() {
        return CampaignsMap.GetCurrentMapYOffset();
    }

    internal float GetCurrentMapWidth() {
        return CampaignsMap.GetCurrentMapWidth();
    }

    internal float GetCurrentMapHeight() {
        return CampaignsMap.GetCurrentMapHeight();
    }

    /// <summary>
    /// Places the player at once with the "me" prefab at the highest unlocked level. Each other
    /// friend is placed later, from the GetAdditionalData callback. A friend is put one past the
    /// last completed level of its highest campaign with a positive score; for example, lastLevel 7
    /// places it on level 8. An entry whose uid equals the player's is skipped, so the player is
    /// not drawn twice.
    /// </summary>
    void  AddFriendsToMap() {
        if (The.progress != null && Friends.IsFriendsSupported()) {
            FriendInfo myInfo = Friends.GetMyInfo();
            CampaignLevelIndex myCampaignLast = ProgressLogic.GetMaxUnlockedLevelAndCampaign();

            if (myInfo == null) {
                Debug.LogError("My info is null!");
            } else {
                AddFriendToLevel(myInfo, myCampaignLast, true);
            }

            foreach (FriendInfo friendInfo in Friends.GetFriends()) {
                if (myInfo == null || friendInfo.uid != myInfo.uid) {
                    friendInfo.GetAdditionalData((FriendInfoResponse response, FriendInfo thisFriendInfo) => {
                        Debug.Log("Got friend info response! for " + thisFriendInfo.name + " uid: " + thisFriendInfo.uid);
                        if (response.campaigns != null) {
                            DictionaryFixed<Campaign, CampaignInfo> levels = response.campaigns.levels;

                            Campaign campaign = GetMaxCampaignFromListWithLevels(levels);

                            // When no campaign had a positive score the result is None, and this
                            // check then skips the friend unless None is itself a key.
                            if (levels.ContainsKey(campaign)) {
                                CampaignInfo campaignInfo = levels [campaign];

                                CampaignLevelIndex cli = new CampaignLevelIndex(campaign, campaignInfo.lastLevel + 1);

                                AddFriendToLevel(thisFriendInfo, cli, false);
                            }
                        }
                    }, false);
                }
            }
        }
    }

    /// <summary>
    /// The lookup uses the highest campaign in the cache that holds this friend. A friend with no
    /// entry gets (None, 0).
    /// </summary>
    static CampaignLevelIndex GetFriendLastKnownPosition(FriendInfo thisFriendInfo) {
        List<Campaign> campaigns = new List<Campaign>();
        foreach (Campaign c in friendsPositions.Keys) {
            if (friendsPositions[c].ContainsKey(thisFriendInfo.uid)) {
                campaigns.Add(c);
            }
        }
        Campaign maxCampaign = GetMaxCampaignFromList(campaigns);

        // With no cached campaign for this uid, maxCampaign stays None and this check fails unless
        // None holds the uid.
        if (friendsPositions.ContainsKey(maxCampaign) && friendsPositions[maxCampaign].ContainsKey(thisFriendInfo.uid)) {
            int x = friendsPositions[maxCampaign][thisFriendInfo.uid];

            return new CampaignLevelIndex(maxCampaign, x);
        }

        return new CampaignLevelIndex(Campaign.None, 0);
    }

    /// <summary>
    /// Returns the highest campaign, compared by its integer value, that has at least one level
    /// score above zero. It returns None when no campaign has one. For example, keys with values 1
    /// and 3, each with a positive score, give 3. The inequality test only skips repeat hits within
    /// the campaign already chosen.
    /// </summary>
    static Campaign GetMaxCampaignFromListWithLevels(DictionaryFixed<Campaign, CampaignInfo> levels) {
        Campaign campaign = Campaign.None;

        foreach (KeyValuePair<Campaign, CampaignInfo> pair in levels) {
            Campaign thisCampaignKey = pair.Key;
            CampaignInfo campaignInfo = pair.Value;
            
            if (campaignInfo.levelScores != null && campaignInfo.levelScores.Count > 0) {
                foreach (KeyValuePair<int, int> levelScoresPair in campaignInfo.levelScores) {
                    int levelScore = levelScoresPair.Value;

                    if (levelScore > 0 && campaign != thisCampaignKey) {
                        campaign = (Campaign)Math.Max((int) thisCampaignKey, (int)campaign);
                    }
                }
            }
        }

        return campaign;
    }

    /// <summary>
    /// Picks the largest campaign by enum order. An empty list returns None.
    /// </summary>
    static Campaign GetMaxCampaignFromList(List<Campaign> campaigns) {
        Campaign campaign = Campaign.None;

        foreach (Campaign c in campaigns) {
            if (c > campaign) {
                campaign = c;
            }
        }

        return campaign;
    }

    /// <summary>
    /// Creates the outer table or a campaign's inner table if either is missing, then inserts or
    /// overwrites the uid's level index for that campaign. Entries in other campaigns are left as
    /// they are, which is why the lookup takes the highest campaign holding the uid. An empty uid
    /// is logged and nothing is stored.
    /// </summary>
    static void  SetFriendLastKnownPosition(FriendInfo thisFriendInfo, CampaignLevelIndex position) {
        Campaign campaign = position.campaign;

        if (friendsPositions == null) {
            Debug.Log("Friend position " + campaign +" = null");
            friendsPositions = new DictionaryFixed<Campaign, DictionaryFixed<string, int>>();
        }

        if (!friendsPositions.ContainsKey(campaign)) {
            friendsPositions.Add(campaign, new DictionaryFixed<string, int>());
        }

        if (friendsPositions[campaign] == null) {
            Debug.Log("Friend position campaign " + campaign + " = null");
            friendsPositions[campaign] = new DictionaryFixed<string, int>();
        }

        if (!string.IsNullOrEmpty(thisFriendInfo.uid)) {
            if (friendsPositions[campaign].ContainsKey(thisFriendInfo.uid)) {
                friendsPositions[campaign][thisFriendInfo.uid] = position.levelIndex;
            } else {
                friendsPositions[campaign].Add(thisFriendInfo.uid, position.levelIndex);
            }
        } else {
            Debug.LogError("FriendInfo uid is null or empty while setting last known friend position!");
            Debug.LogError(thisFriendInfo);
        }
    }

    /// <summary>
    /// Avatars need a non-empty uid, because the position cache is keyed by it.
    /// </summary>
    void  AddFriendToLevel(FriendInfo friendInfo, CampaignLevelIndex levelIndex, bool me = false) {
        if (string.IsNullOrEmpty(friendInfo.uid)) {
            Debug.LogError("friendInfo uid is null or empty while AddFriendToLevel: " + levelIndex + " " + me);
            Debug.LogError(friendInfo);
            return;
        }

        // The old position must be read before the new one is stored. In the other order,
        // lastKnown would always equal levelIndex and movement would never be shown.
        CampaignLevelIndex lastKnown = GetFriendLastKnownPosition(friendInfo);
        SetFriendLastKnownPosition(friendInfo, levelIndex);

        LevelButtonNewUnity lastLevel = GetLevelButton(lastKnown, 0);
        LevelButtonNewUnity currentLevel = GetLevelButton(levelIndex, 0);
        FriendButtonUnity friendPrefab = MapFriendPrefab;

        if (me) {
            friendPrefab = MapMePrefab;
        }

        // If the old button exists and differs from the new one, the avatar is added to the old
        // button with true and to the new button with false. Otherwise only the new button gets
        // it, with true. A missing target button is logged and nothing is added.
        if (currentLevel != null) {
            if (lastLevel != null && lastLevel != currentLevel) {
                lastLevel.AddFriend(friendPrefab, friendInfo, true, me);
                currentLevel.AddFriend(friendPrefab, friendInfo, false, me);
            } else {
                currentLevel.AddFriend(friendPrefab, friendInfo, true, me);
            }
        } else {
            Debug.Log("Not found buttonNew for level:" + levelIndex + "/" + lastKnown);
        }
    }

    public void  ResizeScreen() {
        GuiBase.UpdateResizeKoef();
        CampaignsMap.Resize();

        // Each bar's thumb size becomes the visible fraction of the map on that axis: x for the
        // horizontal bar, y for the vertical one.
        Vector2 screenSize = CampaignsMap.GetScreenSizePercent();

        if (verticalScrollBar != null) {
            verticalScrollBar.barSize = screenSize.y;
        }

        if (horizontalScrollBar != null) {
            horizontalScrollBar.barSize = screenSize.x;
        }
    }

    public void  OnLoginFailed(string message) {
    }

    public void  OnConnectionFailed(string errorMessage) {
        if (GlobalSetup.fakeFriends) {
        }
    }

    public void  OnAuthorizationSuccessSaveReady() {
        if (GlobalSetup.fakeFriends) {
            Debug.Log("Sending friends");
        }
    }

    public void  OnLoadFromBackup() {
        Debug.Log("OnLoadFromBackup");
    }

    /// <summary>
    /// Refreshes every listener of the Friends resource once the friend list arrives.
    /// </summary>
    public void  OnFriendsReceived() {
        GuiBase.UpdateResourceListeners(ResourceType.Friends, "OnFriendsReceived - WorldMapLogic");
    }

    public void  OnPaymentSystemInit() {
        Debug.Log("OnPaymentSystemInit");
    }

    void  Update() {
        Cheats();
    }

    /// <summary>
    /// GlobalLogic.Cheats runs every frame whatever the setting. The map keys work only when
    /// GlobalSetup.cheats is on. F6 saves progress. F4 replaces progress with a default save and
    /// reloads the map. F11 completes all levels and reloads the map.
    /// </summary>
    void  Cheats() {
        GlobalLogic.Cheats();

        if (!GlobalSetup.cheats) {
            return;
        }

        if (Utils.GetKeyDown(KeyCode.F6)) {
            Saves.SaveProgress();
        }

        if (Utils.GetKeyDown(KeyCode.F4)) {
            The.progress = Progress.CreateDefaultSave();
            ScenesLogic.LoadMap();
        }

        if (Utils.GetKeyDown(KeyCode.F11)) {
            CompleteAllLevels();
            ScenesLogic.LoadMap();
        }
    }

    /// <summary>
    /// Marks levels completed with a score of 14723 plus Random.Range(0, 10000), which is 14723 to
    /// 24722 since the int maximum is exclusive. The break leaves only the current campaign's loop
    /// at the first level whose IndexTotal exceeds 254, so later campaigns are still processed.
    /// </summary>
    public static void CompleteAllLevels() {
        foreach (KeyValuePair<Campaign, CampaignConfig> pair in CampaignSetup.Campaigns) {
            foreach (LevelConfig lc in pair.Value.Levels) {
                if (lc.IndexTotal > 254) {
                    break;
                }

                int score = 14723 + UnityEngine.Random.Range(0, 10000);
                ProgressLogic.SetLevelCompleted(lc.Campaign, lc.Index, score);
            }
        }
    }

    /// <summary>
    /// The bar value is inverted before use: a bar value of 0.25 scrolls the map to 0.75
    /// vertically. The null keeps the horizontal position unchanged.
    /// </summary>
    public void  VerticalScroll() {
        if (!ignoreCallbacks) {
            CampaignsMap.SetScrollPercent(null, 1f - (UIProgressBar.current.value));
        }
    }

    /// <summary>
    /// The bar value goes straight through as the horizontal percentage, and the null keeps the
    /// vertical position.
    /// </summary>
    public void  HorizonatalScroll() {
        if (!ignoreCallbacks) {
            CampaignsMap.SetScrollPercent(UIProgressBar.current.value, null);
        }
    }

    /// <summary>
    /// Needs an exact campaign and level index match and uses the first matching button. If no
    /// button matches, nothing scrolls. Instant mode jumps to the button's position; otherwise the
    /// map uses ScrollToObject.
    /// </summary>
    void  ScrollToLevel(CampaignLevelIndex index, bool instant = false) {
        foreach (LevelButtonNewUnity lb in levelButtonsList) {
            if (lb.levelIndex == index.levelIndex && lb.campaign == index.campaign) {
                if (instant) {
                    CampaignsMap.SetScrollAbsolute(lb.transform.position, true);
                } else {
                    CampaignsMap.ScrollToObject(lb.gameObject);
                }
                break;
            }
        }
    }

    /// <summary>
    /// Does nothing when no map instance is registered or it has no horizontal bar, so it can be
    /// called from any scene.
    /// </summary>
    public static void  SetHorizontalScrollValue(float f) {
        if (instance == null) {
            return;
        }

        if (instance.horizontalScrollBar == null) {
            return;
        }

        instance.horizontalScrollBar.value = f;
    }

    /// <summary>
    /// Same guards as the horizontal setter, applied to the vertical bar.
    /// </summary>
    public static void  SetVerticalScrollValue(float f) {
        if (instance == null) {
            return;
        }

        if (instance.verticalScrollBar == null) {
            return;
        }

        instance.verticalScrollBar.value = f;
    }

    
    public static void Pause() {
    }

    public static void Unpause() {
    }

}
