/*
 * Drives one button on the campaign map. SetLevelIndex reads the level's config and progress, then
 * picks the icon sprite, star sprite, label, path-dot look and colliders to match. In the editor
 * outside play mode it instead rebuilds and spaces the path dots toward the previous button.
 * AddFriend stacks friend avatars on a button and reuses one avatar per friend uid across all
 * buttons, using two static maps that every instance shares; RepositionAllButtons then lays those
 * avatars out in two columns above the icon. Mouse events scale the icon on hover and pass clicks
 * to the map, unless a popup is open.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LevelButtonNewUnity : MonoBehaviour
{
    /// <summary>
    /// Together with campaign and subLevelIndex, this identifies the button for
    /// FindButtonByClosestIndex and for the GameObject name set in edit mode.
    /// </summary>
    public int levelIndex;
    public Campaign campaign;
    /// <summary>
    /// Zero marks the button that shows the level itself. Higher values mark intermediate buttons
    /// on the path after that main button, each chained to the one with the next lower value, and
    /// SetLevelIndex draws them hidden and disabled.
    /// </summary>
    public int subLevelIndex;

    public GameObject textureOnCompleted;
    public GameObject textureOnActive;
    public GameObject particles;

    public SpriteRenderer icon;
    public TextLabel levelLabel;
    public SpriteRenderer starsDone;
    public Transform dots;

    /// <summary>
    /// SetLevelIndex looks this up in play mode; it is null when the campaign has no level at this
    /// index.
    /// </summary>
    internal LevelConfig currentLevel;
    /// <summary>
    /// Parallel lists of the friends stacked on this button and their avatars. AddFriend appends to
    /// both and RemoveFriend removes from both, and RepositionAllButtons uses the list order as the
    /// slot order.
    /// </summary>
    private List<FriendInfo> friendsOnThisLevel = new List<FriendInfo>();
    private List<FriendButtonUnity> friendButtonsOnThisLevel = new List<FriendButtonUnity>();

    /// <summary>
    /// Shared by all level buttons: one avatar per friend uid, so a friend who moves between levels
    /// keeps the same avatar object.
    /// </summary>
    private static DictionaryFixed<string, FriendButtonUnity> friendsOnLevelsButtons = new DictionaryFixed<string, FriendButtonUnity>();
    /// <summary>
    /// Shared by all level buttons: which button currently hosts each friend uid. AddFriend
    /// replaces the entry when the friend moves.
    /// </summary>
    private static DictionaryFixed<string, LevelButtonNewUnity> friendsOnLevels = new DictionaryFixed<string, LevelButtonNewUnity>();


    /// <summary>
    /// Returns null when the uid has no avatar yet, which AddFriend takes as the cue to instantiate
    /// one.
    /// </summary>
    internal static FriendButtonUnity GetFriendButton(FriendInfo friendInfo)
    {
        if (friendsOnLevelsButtons.ContainsKey(friendInfo.uid)) return friendsOnLevelsButtons[friendInfo.uid];
        return null;
    }

    internal static LevelButtonNewUnity GetLevelButton(FriendInfo friendInfo)
    {
        if (friendsOnLevels.ContainsKey(friendInfo.uid)) return friendsOnLevels[friendInfo.uid];
        return null;
    }

    /// <summary>
    /// Only empties the shared maps; the avatar objects and each button's own lists are left as
    /// they are.
    /// </summary>
    public static void ClearFriendsOnMap()
    {
        friendsOnLevelsButtons.Clear();
        friendsOnLevels.Clear();
    }

    /// <summary>
    /// If the friend is already on this button, it only repositions. Otherwise it finds the
    /// friend's avatar by uid or creates one under the icon, detaches it from the button that held
    /// it, and registers it to this button. The final RepositionAllButtons call runs every time, so
    /// even after an instant snap, tweens are started toward the same targets.
    /// </summary>
    internal void AddFriend(FriendButtonUnity friendButtonPrefab, FriendInfo friendInfo, bool instant, bool thisIsMe)
    {
        if (friendButtonPrefab == null)
        {
            Debug.LogError("friendButtonPrefab is null!");
            return;
        }

        if (!friendsOnThisLevel.Contains(friendInfo))
        {
            FriendButtonUnity newFriendButton = GetFriendButton(friendInfo);
            if (newFriendButton == null)
            {
                // New avatars start at the icon's center with unit scale; RepositionAllButtons
                // moves and scales them afterwards.
                newFriendButton = NGUITools.AddChild(icon.gameObject, friendButtonPrefab.gameObject).GetComponent<FriendButtonUnity>();
                friendsOnLevelsButtons.Add(friendInfo.uid, newFriendButton);

                newFriendButton.SetFriendInfo(friendInfo, MonsterKind.None, 48, 48);
                newFriendButton.transform.localScale = Vector3.one;
                newFriendButton.transform.localPosition = Vector3.zero;
            }
            else
            {
                // Assigning transform.parent keeps the world transform, so the local scale is
                // saved here and restored after reparenting.
                var scale = newFriendButton.transform.localScale;
                // Read before the static map is rewritten below; after that it would point at this
                // button.
                LevelButtonNewUnity levelButton = GetLevelButton(friendInfo);
                if (levelButton != this)
                {
                    // The old host drops the friend from its own lists and tweens its remaining
                    // avatars into their new slots.
                    levelButton.RemoveFriend(friendInfo, newFriendButton);
                    levelButton.RepositionAllButtons(false);
                }
                newFriendButton.transform.parent = icon.transform;
                newFriendButton.transform.localScale = scale;
            }

            // The old entry is removed before adding, so the map holds a single host per uid.
            if (friendsOnLevels.ContainsKey(friendInfo.uid)) friendsOnLevels.Remove(friendInfo.uid);
            friendsOnLevels.Add(friendInfo.uid, this);

            friendsOnThisLevel.Add(friendInfo);
            friendButtonsOnThisLevel.Add(newFriendButton);

            // With instant set, every avatar here snaps to its slot before the call below starts
            // tweens.
            if (instant) RepositionAllButtons(true);

        }

        RepositionAllButtons(false);
    }

    /// <summary>
    /// Slot x goes to column x % 2 and row x / 2. Every avatar is scaled by k = min(1, 2 / count),
    /// so one or two avatars keep full size and four shrink to half. With instant set, avatars
    /// whose uid equals instantUid jump straight to their slot, or all of them when no uid is
    /// given; the rest tween there, taking 3.5 seconds for the player's own avatar and 0.5 for
    /// others.
    /// </summary>
    internal void RepositionAllButtons(bool instant, string instantUid = "")
    {
        if (friendButtonsOnThisLevel != null && friendButtonsOnThisLevel.Count > 0)
        {
            int x = 0;
            int y = friendButtonsOnThisLevel.Count;
            // For 3 avatars, k is 2/3, faces are 0.8 wide and about 0.87 high, and YOffset is 0.4.
            // That gives slots (-0.4, faceOffset), (0.4, faceOffset) and (-0.4, faceOffset +
            // 0.87).
            float k = Math.Min(1, 2f / y);

            float faceWidth = 1.2f * k;
            float faceHeigt = 1.3f * k;

            var faceOffset = CampaignMapUnity.GetInstance().faceOffset;

            // Centers the columns on the icon: 0 for a single avatar, half a face width once there
            // are two or more.
            var YOffset = (Math.Min(2, y) - 1) * faceWidth / 2f;

            foreach (var button in friendButtonsOnThisLevel)
            {
                float time = 0.5f;

                if (button.friendInfo.uid == Friends.GetMyInfo().uid) time = 3.5f;

                // x / 2 is integer division, so slots 0 and 1 share row 0 and slots 2 and 3 share
                // row 1.
                float j = x / 2 * faceHeigt;
                int i = (x % 2);
                var targetPosition = new Vector2(faceWidth * i - YOffset, faceOffset + j);


                if (instant)
                {
                    if (button.friendInfo.uid == instantUid || instantUid == string.Empty)
                    {
                        TweenPosition tp = button.GetComponent<TweenPosition>();
                        // Running tweens are stopped first; otherwise they would overwrite the
                        // snapped position and scale on the next frames.
                        if (tp) tp.enabled = false;

                        TweenScale ts = button.GetComponent<TweenScale>();
                        if (ts) ts.enabled = false;


                        button.transform.localPosition = targetPosition;
                        button.transform.localScale = k * Vector3.one;
                        // x still advances on this path so later avatars keep their slots.
                        x++;
                        continue;
                    }
                }

                TweenPosition tweenPosition = TweenPosition.Begin(button.gameObject, time, targetPosition);
                tweenPosition.method = UITweener.Method.EaseOut;

                TweenScale.Begin(button.gameObject, 0.5f, k * Vector3.one);

                x++;

            }
        }
    }

    /// <summary>
    /// Touches only this button's lists; AddFriend, its only caller, updates the static maps.
    /// </summary>
    private void RemoveFriend(FriendInfo friendInfo, FriendButtonUnity friendButton)
    {
        if (friendsOnThisLevel.Contains(friendInfo))
        {
            friendsOnThisLevel.Remove(friendInfo);
            friendButtonsOnThisLevel.Remove(friendButton);
        }
    }

    /// <summary>
    /// Hover target and resting scale for the icon. OnMouseExit tweens back to OriginalScale, not
    /// to whatever scale the icon had before.
    /// </summary>
    private Vector3 ScaleTo = new Vector3(1.2f,1.2f,1.2f);
    private Vector3 OriginalScale = Vector3.one;
    /// <summary>
    /// These Unity mouse messages need an enabled collider on this object, and DisableButton turns
    /// the colliders off, so locked buttons get none of them. Each returns early while an in-game
    /// popup is shown.
    /// </summary>
    private void OnMouseEnter()
    {
        if (IngamePopup.PopupsShown()) return;
        TweenScale.Begin(icon.gameObject, 0.2f, ScaleTo);
    }

    private void OnMouseExit()
    {
        if (IngamePopup.PopupsShown()) return;
        TweenScale.Begin(icon.gameObject, 0.3f, OriginalScale);
    }

    private void OnMouseDown()
    {
        if (IngamePopup.PopupsShown()) return;
        // Clicks are handled by the map, not by this button.
        CampaignMapUnity.GetInstance().OnMouseDown();
    }

    /// <summary>
    /// States SetSprite can draw; Hidden uses the map-dot sprite for intermediate buttons.
    /// </summary>
    private enum LevelSprite
    {
        LevelMapDone,
        LevelMapCurrent,
        LevelMapLocked,
        LevelMapRequirements,
        Hidden
    }

    /// <summary>
    /// Redraws the button from current progress without changing its index.
    /// </summary>
    public void ResetLevelIndex()
    {
        SetLevelIndex(levelIndex);
    }

    private void DisableStars()
    {
        NGUITools.SetActive(starsDone.gameObject, false);
    }

    private void EnableStars()
    {
        NGUITools.SetActive(starsDone.gameObject, true);
    }

    private void DisableLabel()
    {
        NGUITools.SetActive(levelLabel.gameObject, false);
    }

    private void EnableLabel()
    {
        NGUITools.SetActive(levelLabel.gameObject, true);
    }

    /// <summary>
    /// Stores the index and redraws the button. In play mode, or outside the editor, the state is
    /// tested in this order: missing config, current level, completed or unlocked, requirements not
    /// met, then locked; sub-level buttons skip all of this and show as hidden, disabled dots. In
    /// the editor outside play mode, the level is not looked up; instead the path dots are rebuilt
    /// and the button is renamed.
    /// </summary>
    internal void SetLevelIndex(int index)
    {
        // Reset the highlight (with the current level's pulse) and completed overlays first; only
        // the branch that applies turns its overlay back on. Each change to the completed overlay
        // is followed by a collider and size refresh on the map.
        if (!Application.isEditor || Application.isPlaying)
        {
            if (textureOnActive != null) NGUITools.SetActive(textureOnActive, false);
            TweenScale pulse = icon.GetComponent<TweenScale>();
            if (pulse != null)
            {
                pulse.enabled = false;
                // Restores the icon to the pulse's start scale so a stopped pulse does not leave
                // it mid-swing.
                icon.transform.localScale = pulse.from;
            }
            if (textureOnCompleted != null)
            {
                NGUITools.SetActive(textureOnCompleted, false);
                CampaignMapUnity.GetInstance().SetCollider();
                CampaignMapUnity.GetInstance().Resize();
            }

            levelIndex = index;

            // Can return null; the branches below and SetStarsActiveMap both handle that case.
            currentLevel = CampaignConfig.GetCampaign(campaign).GetLevelByIndex(levelIndex, true);
            levelLabel.SetText(CampaignLevelIndex.GetLevelNumber(campaign, levelIndex));
            SetStarsActiveMap(currentLevel, starsDone);

            EnableLabel();

            if (subLevelIndex == 0)
            {
                if (currentLevel == null)
                {
                    Debug.LogError("Disable missing level!");
                    SetSprite(LevelSprite.LevelMapLocked);
                    DisableStars();
                    DisableLabel();
                    if (dots != null)
                        foreach (var dot in dots.GetComponentsInChildren<SpriteRenderer>())
                        {
                            dot.sprite = CampaignMapUnity.GetInstance().RedMapDot;
                            dot.color = new Color(1,1,1,0.5f);
                        }

                    DisableButton();
                }
                else
                {
                    // The current level is tested before completion, so it gets the pulse,
                    // particles and highlight overlay rather than the done look.
                    if (ProgressLogic.IsLevelCurrent(currentLevel))
                    {
                        SetSprite(LevelSprite.LevelMapCurrent);
                        DisableStars();
                        EnableLabel();

                        if (textureOnActive != null) NGUITools.SetActive(textureOnActive, true);

                        // PingPong keeps the icon pulsing between its present scale and 1.1 until
                        // the next SetLevelIndex stops it.
                        TweenScale tweenScale = TweenScale.Begin(icon.gameObject, 1, new Vector2(1.1f, 1.1f));
                        tweenScale.style = UITweener.Style.PingPong;
                        tweenScale.method = UITweener.Method.EaseOut;

                        if (dots != null)
                            foreach (var dot in dots.GetComponentsInChildren<SpriteRenderer>())
                            {
                                dot.sprite = CampaignMapUnity.GetInstance().RedMapDot;
                            }

                        EnableButton();
                    }
                    else
                    {
                        // Completed levels and levels that are only unlocked share the done look,
                        // blue dots and visible stars.
                        if (ProgressLogic.IsLevelCompleted(currentLevel) || ProgressLogic.IsLevelUnlocked(currentLevel))
                        {
                            if (textureOnCompleted != null)
                            {
                                NGUITools.SetActive(textureOnCompleted, true);

                                CampaignMapUnity.GetInstance().SetCollider();
                                CampaignMapUnity.GetInstance().Resize();
                            }

                            EnableStars();
                            EnableLabel();
                            SetSprite(LevelSprite.LevelMapDone);

                            if (dots != null)
                                foreach (var dot in dots.GetComponentsInChildren<SpriteRenderer>())
                                {
                                    dot.sprite = CampaignMapUnity.GetInstance().BlueMapDot;
                                }

                            EnableButton();
                        }
                        else
                        {
                            // Levels blocked by unmet requirements keep their own sprite and stay
                            // clickable, unlike the fully locked ones below.
                            if (ProgressLogic.GetLevelUnlockState(currentLevel) == UnlockState.RequirementsNotMet)
                            {
                                if (textureOnCompleted != null)
                                {
                                    NGUITools.SetActive(textureOnCompleted, true);
                                    CampaignMapUnity.GetInstance().SetCollider();
                                    CampaignMapUnity.GetInstance().Resize();
                                }

                                EnableStars();
                                EnableLabel();
                                SetSprite(LevelSprite.LevelMapRequirements);

                                if (dots != null)
                                    foreach (var dot in dots.GetComponentsInChildren<SpriteRenderer>())
                                    {
                                        dot.sprite = CampaignMapUnity.GetInstance().RedMapDot;
                                        dot.color = new Color(1,1,1,0.5f);
                                    }

                                EnableButton();
                            }
                            else
                            {
                                SetSprite(LevelSprite.LevelMapLocked);
                                DisableStars();
                                DisableLabel();
                                if (dots != null)
                                    foreach (var dot in dots.GetComponentsInChildren<SpriteRenderer>())
                                    {
                                        dot.sprite = CampaignMapUnity.GetInstance().RedMapDot;
                                        dot.color = new Color(1, 1, 1, 0.5f);
                                    }

                                DisableButton();
                            }
                        }
                    }
                }
            }
            else
            {
                // Intermediate buttons show only the dot sprite, with no label or stars, and take
                // no clicks.
                SetSprite(LevelSprite.Hidden);
                DisableStars();
                DisableLabel();

                DisableButton();
            }
        }
        else//если редактор и сцена не запущена - показываем что можем
        {
            // Edit-mode preview: only the label comes from config data; the level state is not
            // read.
            levelLabel.SetText(CampaignLevelIndex.GetLevelNumber(campaign, levelIndex));

            if (true)
            {
                if (true)
                {
                    // Dots are rebuilt only when the map, its dot prefab and the dots container
                    // all exist.
                    if (CampaignMapUnity.GetInstance() != null && CampaignMapUnity.GetInstance().dotPrefab != null && dots != null)
                    {
                        int i = 0;
                        var dotsToRemove = new List<Transform>();
                        // Each existing dot is renamed Dot-1, Dot-2 and so on and collected. Dots
                        // are then added to or destroyed from the list until it matches the count.
                        foreach (Transform child in dots)
                        {
                            i++; child.name = "Dot-" + i;
                            dotsToRemove.Add(child);
                        }

                        var prevLevel = GetPrevLevelButtonIndex();
                        if (prevLevel != null)
                        {

                            var prevPos = prevLevel.transform.position;
                            var thisPos = this.transform.position;

                            float distance = Vector3.Distance(prevPos, thisPos);
                            if (true)
                            {
                                float step = 0.5f;//расстояние между точками

                                // One dot per half unit of distance, minus two, clamped to 2..20.
                                // A distance of 3.2 gives ceil(6.4) - 2 = 5 dots; 0.6 gives 0,
                                // raised to 2; and 20 gives 38, capped at 20.
                                int count = Math.Min(20, Math.Max(2, (int)Math.Ceiling(distance / step) - 2));

                                while (dotsToRemove.Count < count)
                                {
                                    var dot = NGUITools.AddChild(dots.gameObject, CampaignMapUnity.GetInstance().dotPrefab);
                                    NGUITools.SetActive(dot, true);
                                    dotsToRemove.Add(dot.transform);
                                }

                                while (dotsToRemove.Count > count)
                                {
                                    var dt = dotsToRemove[dotsToRemove.Count - 1];
                                    dotsToRemove.Remove(dt);
                                    // DestroyImmediate is used because this runs outside play
                                    // mode; extra dots are taken from the end of the list.
                                    NGUITools.DestroyImmediate(dt.gameObject);
                                }
                            }

                            int childCount = dotsToRemove.Count;

                            for (int j = 0; j < childCount; j++)
                            {
                                // Dots sit at fractions (j+1)/(n+1) of the way from the previous
                                // button, so neither end button is covered; 5 dots land at 1/6
                                // through 5/6.
                                float scale = ((float)(j + 1) / ((float)(childCount + 1)));
                                var child_pos = Vector3.Lerp(prevPos, thisPos, scale);
                                dotsToRemove[j].position = child_pos;
                            }
                        }
                        else
                        {
                            // No previous button was found, so the existing dots keep their count
                            // and positions.
                            Debug.Log("Not found prev for:" + campaign + " " + levelIndex + " " + subLevelIndex);
                        }
                    }
                }
            }

            // Every main button previews as done. currentLevel is not loaded in this branch, and
            // when it is null, SetStarsActiveMap shows StarMap0.
            if (subLevelIndex == 0)
            {
                SetSprite(LevelSprite.LevelMapDone);
                EnableLabel();
                EnableStars();
                SetStarsActiveMap(currentLevel, starsDone);
            }
            else
            {
                SetSprite(LevelSprite.Hidden);
                DisableStars();
                DisableLabel();
                DisableButton();
            }

            // Builds the name from the campaign's numeric value, the level and the sub-level:
            // campaign 2, level 5, sub-level 3 gives LevelButton2-5_3, and sub-level 0 gives
            // LevelButton2-5.
            if (subLevelIndex > 0)
            {
                transform.name = "LevelButton" + ((int)campaign) + "-" + levelIndex + "_" + subLevelIndex;
            }
            else
            {
                transform.name = "LevelButton" + ((int)campaign) + "-" + levelIndex;
            }
            // Runs for every button in this branch, including sub-levels after DisableButton, so
            // in the preview their colliders and dot alpha end up enabled.
            EnableButton();
        }        
    }

    /// <summary>
    /// Picks one of four star sprites by comparing the saved score with the level's one-, two- and
    /// three-star thresholds; a null level gets StarMap0. It reads CampaignMapUnity.instance
    /// directly, so the map must exist before this is called.
    /// </summary>
    public static void SetStarsActiveMap(LevelConfig currentLevel, SpriteRenderer star)
    {
        var t0 = CampaignMapUnity.instance.StarMap0;
        var t1 = CampaignMapUnity.instance.StarMap1;
        var t2 = CampaignMapUnity.instance.StarMap2;
        var t3 = CampaignMapUnity.instance.StarMap3;

        if (currentLevel != null)
        {
            int levelScores = ProgressLogic.GetLevelScores(currentLevel.Campaign, currentLevel.Index);

            // A completed level scoring above 2 but under the one-star threshold is raised to that
            // threshold, so it shows at least one star. With a threshold of 1000, a score of 500
            // becomes 1000 and StarMap1 is shown.
            if (levelScores > 2 && levelScores < currentLevel.GetNeededScoreFor(1) && The.progress != null && ProgressLogic.IsLevelCompleted(currentLevel))
                levelScores = currentLevel.GetNeededScoreFor(1);

            if (levelScores >= currentLevel.GetNeededScoreFor(1))
            {
                if (levelScores >= currentLevel.GetNeededScoreFor(2))
                {
                    if (levelScores >= currentLevel.GetNeededScoreFor(3))
                    {
                        star.sprite = t3;
                    }
                    else
                    {
                        star.sprite = t2;
                    }
                }
                else
                {
                    star.sprite = t1;
                }
            }
            else
            {
                star.sprite = t0;
            }
        }
        else
        {
            star.sprite = t0;
        }
    }

    /// <summary>
    /// A sub-level's predecessor is the sub-level one lower on the same level. A main button's
    /// predecessor is the previous level, searched with sub-index 99, so the closest-index search
    /// below returns that level's highest sub-level, or its main button when it has none.
    /// </summary>
    private LevelButtonNewUnity GetPrevLevelButtonIndex()
    {
        if (subLevelIndex > 0)
        {
            return GetLevelButtonIndex(new CampaignLevelIndex(campaign, levelIndex), subLevelIndex - 1);
        }
        else
        {
            return GetLevelButtonIndex(new CampaignLevelIndex(campaign, levelIndex - 1), 99);
        }
    }

    /// <summary>
    /// Uses WorldMapLogic's lookup when an instance exists. Otherwise it scans every loaded
    /// LevelButtonNewUnity in the scene; FindObjectsOfType returns only active ones.
    /// </summary>
    private static LevelButtonNewUnity GetLevelButtonIndex(CampaignLevelIndex campaignLevelIndex, int subIndex = 0)
    {
        if (WorldMapLogic.GetInstance() != null)
        {
            return WorldMapLogic.GetInstance().GetLevelButton(campaignLevelIndex, subIndex);
        }

        LevelButtonNewUnity[] levels = FindObjectsOfType(typeof(LevelButtonNewUnity)) as LevelButtonNewUnity[];
        return FindButtonByClosestIndex(campaignLevelIndex, subIndex, new List<LevelButtonNewUnity>(levels));
    }

    /// <summary>
    /// A negative level index or sub-index returns null, as does a null or empty list. Among
    /// buttons with the same campaign and level, an exact sub-index match wins at once. Otherwise,
    /// for a positive subIndex, it returns the button with the highest subLevelIndex not above it;
    /// for subIndex 0, only an exact match counts. Buttons with sub-levels 0, 1 and 2 searched with
    /// 99 give sub-level 2.
    /// </summary>
    public static LevelButtonNewUnity FindButtonByClosestIndex(CampaignLevelIndex campaignLevelIndex, int subIndex, List<LevelButtonNewUnity> levelButtons)
    {
        if (campaignLevelIndex.levelIndex < 0) return null;
        if (subIndex < 0) return null;

        if (levelButtons != null)
        {
            LevelButtonNewUnity subEquals = null;

            foreach (var button in levelButtons)
            {
                if (button.levelIndex == campaignLevelIndex.levelIndex && button.campaign == campaignLevelIndex.campaign)
                {
                    if (button.subLevelIndex == subIndex)
                    {
                        subEquals = button;
                        break;
                    }

                    if (subIndex > 0 && button.subLevelIndex <= subIndex)
                    {
                        if (subEquals == null)
                        {
                            subEquals = button;
                        }
                        else
                        {
                            if (subEquals.subLevelIndex < button.subLevelIndex)
                            {
                                subEquals = button;
                            }
                        }
                    }
                }
            }

            return subEquals;
        }

        return null;
    }

    /// <summary>
    /// Shows the dots at full opacity and turns on the icon renderer and any 3D or 2D collider,
    /// which brings back the mouse handlers.
    /// </summary>
    private void EnableButton()
    {
        if (dots != null)
        {
            NGUITools.SetActive(dots.gameObject, true);
            foreach (var dot in dots.GetComponentsInChildren<SpriteRenderer>())
            {
                dot.color = new Color(1, 1, 1, 1f);
            }
        }

        UIUtils.SetEnabled(transform, true);

        icon.enabled = true;

        var collider = transform.GetComponent<Collider>();
        if (collider != null) collider.enabled = true;

        var collider2d = transform.GetComponent<Collider2D>();
        if (collider2d != null) collider2d.enabled = true;
    }

    /// <summary>
    /// Hides the label and stars, dims the dots to 0.3 alpha while keeping them shown, and turns
    /// off the colliders so the button stops receiving mouse events.
    /// </summary>
    private void DisableButton()
    {
        DisableLabel();
        if (dots != null)
        {
            NGUITools.SetActive(dots.gameObject, true);
            foreach (var dot in dots.GetComponentsInChildren<SpriteRenderer>())
            {
                dot.color = new Color(1, 1, 1, 0.3f);
            }
        }

        DisableStars();

        UIUtils.SetEnabled(transform, true);

        var collider = transform.GetComponent<Collider>();
        if (collider != null) collider.enabled = false;

        var collider2d = transform.GetComponent<Collider2D>();
        if (collider2d != null) collider2d.enabled = false;

    }

    /// <summary>
    /// Every state keeps the icon active and swaps only its sprite; only LevelMapCurrent shows the
    /// particles.
    /// </summary>
    private void SetSprite(LevelSprite levelSprite)
    {
        switch (levelSprite)
        {
            case LevelSprite.LevelMapDone:
                NGUITools.SetActive(icon.gameObject, true);
                icon.sprite = CampaignMapUnity.GetInstance().LevelMapDone;
                if (particles != null) NGUITools.SetActive(particles.gameObject, false);
                break;
            case LevelSprite.LevelMapCurrent:
                NGUITools.SetActive(icon.gameObject, true);
                icon.sprite = CampaignMapUnity.GetInstance().LevelMapCurrent;
                if (particles != null) NGUITools.SetActive(particles.gameObject, true);
                break;
            case LevelSprite.LevelMapLocked:
                NGUITools.SetActive(icon.gameObject, true);
                icon.sprite = CampaignMapUnity.GetInstance().LevelMapLocked;
                if (particles != null) NGUITools.SetActive(particles.gameObject, false);
                break;
            case LevelSprite.LevelMapRequirements:
                NGUITools.SetActive(icon.gameObject, true);
                icon.sprite = CampaignMapUnity.GetInstance().LevelMapRequirements;
                if (particles != null) NGUITools.SetActive(particles.gameObject, false);
                break;
            case LevelSprite.Hidden:
                NGUITools.SetActive(icon.gameObject, true);
                icon.sprite = CampaignMapUnity.GetInstance().RedMapDot;
                if (particles != null) NGUITools.SetActive(particles.gameObject, false);
                break;
        }
    }
}
