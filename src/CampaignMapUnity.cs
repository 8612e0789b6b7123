using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The campaign world map: this transform holds the level buttons laid out along a path. The view
/// stays still and the map moves under it, clamped so the view never leaves the map's content
/// (the buttons plus a margin). Scroll percents run from 0 to 1: x from the left end to the right
/// end, y from the bottom end to the top end.
/// </summary>
public class CampaignMapUnity : MonoBehaviour
{
    public static CampaignMapUnity instance;

    public MapScrollType mapScrollType = MapScrollType.Both;

    /// <summary>
    /// The end of the path, shown once the campaign or the game is completed; may be null.
    /// </summary>
    public GameObject FinalDot;

    public GameObject dotPrefab;

    public Sprite LevelMapDone;
    public Sprite LevelMapCurrent;
    public Sprite LevelMapLocked;
    public Sprite LevelMapRequirements;

    /// <summary>
    /// Path dots: red up to the current level, blue along completed levels.
    /// </summary>
    public Sprite RedMapDot;
    public Sprite BlueMapDot;

    public Sprite StarMap0;
    public Sprite StarMap1;
    public Sprite StarMap2;
    public Sprite StarMap3;

    /// <summary>
    /// Height of the friends' avatars above a level icon.
    /// </summary>
    public float faceOffset = 1f;

    /// <summary>
    /// Space kept around the outermost buttons, in map units.
    /// </summary>
    public float margin = 1f;

    /// <summary>
    /// Height of the view in world units when the scene has no camera; with a camera it is twice
    /// the camera's orthographic size. The width follows the screen's aspect.
    /// </summary>
    public float viewHeight = 10f;

    /// <summary>
    /// Seconds a ScrollToObject takes.
    /// </summary>
    public float scrollTime = 0.5f;

    List<LevelButtonNewUnity> levelButtons;

    /// <summary>
    /// The content's corners, in map units, and whether they were measured yet.
    /// </summary>
    Vector2 contentMin;
    Vector2 contentMax;
    bool boundsReady;

    /// <summary>
    /// The view, in world units.
    /// </summary>
    Vector2 viewCenter;
    Vector2 viewSize;

    bool dragging;
    Vector3 dragPointer;

    bool scrolling;
    Vector3 scrollFrom;
    Vector3 scrollTo;
    float scrollElapsed;

    public static CampaignMapUnity GetInstance()
    {
        if (instance == null)
        {
            instance = FindObjectOfType(typeof(CampaignMapUnity)) as CampaignMapUnity;
        }
        return instance;
    }

    void Awake()
    {
        instance = this;
        CheckInit();
    }

    /// <summary>
    /// Runs after every Awake, so the levels and the progress are loaded by now (WorldMapLogic).
    /// </summary>
    void Start()
    {
        foreach (LevelButtonNewUnity button in GetLevelButtonList())
        {
            button.ResetLevelIndex();
        }
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    /// <summary>
    /// WorldMapLogic may call in before this map's Awake has run, so every entry point makes sure
    /// the buttons and the bounds are known.
    /// </summary>
    void CheckInit()
    {
        if (instance == null)
        {
            instance = this;
        }

        if (levelButtons == null)
        {
            levelButtons = new List<LevelButtonNewUnity>(GetComponentsInChildren<LevelButtonNewUnity>(true));
            levelButtons.Sort(CompareButtons);
        }

        if (!boundsReady)
        {
            UpdateView();
            UpdateBounds();
        }
    }

    static int CompareButtons(LevelButtonNewUnity a, LevelButtonNewUnity b)
    {
        if (a.campaign != b.campaign)
        {
            return a.campaign.CompareTo(b.campaign);
        }
        if (a.levelIndex != b.levelIndex)
        {
            return a.levelIndex.CompareTo(b.levelIndex);
        }
        return a.subLevelIndex.CompareTo(b.subLevelIndex);
    }

    /// <summary>
    /// The level buttons on the map, by campaign, level and sub-level.
    /// </summary>
    public List<LevelButtonNewUnity> GetLevelButtonList()
    {
        CheckInit();
        return levelButtons;
    }

    void UpdateView()
    {
        float height = viewHeight;
        viewCenter = Vector2.zero;

        Camera camera = Camera.main;
        if (camera != null)
        {
            height = camera.orthographicSize * 2f;
            viewCenter = camera.transform.position;
        }

        float aspect = 1f;
        if (Screen.height > 0)
        {
            aspect = (float)Screen.width / (float)Screen.height;
        }
        viewSize = new Vector2(height * aspect, height);
    }

    /// <summary>
    /// Measures the content from the buttons' and the final dot's places on the map, plus the
    /// margin.
    /// </summary>
    void UpdateBounds()
    {
        bool found = false;
        Vector2 min = Vector2.zero;
        Vector2 max = Vector2.zero;

        List<Transform> points = new List<Transform>();
        foreach (LevelButtonNewUnity button in levelButtons)
        {
            if (button != null)
            {
                points.Add(button.transform);
            }
        }
        if (FinalDot != null)
        {
            points.Add(FinalDot.transform);
        }

        foreach (Transform point in points)
        {
            Vector2 local = transform.InverseTransformPoint(point.position);
            if (!found)
            {
                min = local;
                max = local;
                found = true;
            }
            else
            {
                min = new Vector2(Mathf.Min(min.x, local.x), Mathf.Min(min.y, local.y));
                max = new Vector2(Mathf.Max(max.x, local.x), Mathf.Max(max.y, local.y));
            }
        }

        contentMin = min - new Vector2(margin, margin);
        contentMax = max + new Vector2(margin, margin);
        boundsReady = true;
    }

    bool CanScrollX()
    {
        return mapScrollType == MapScrollType.Horizontal || mapScrollType == MapScrollType.Both || mapScrollType == MapScrollType.BothVertical;
    }

    bool CanScrollY()
    {
        return mapScrollType == MapScrollType.Vertical || mapScrollType == MapScrollType.Both || mapScrollType == MapScrollType.BothVertical;
    }

    /// <summary>
    /// The range of the map's position on one axis. At lowest the content's far end (right or top)
    /// meets the view's edge, at highest its near end (left or bottom) does. Content smaller than
    /// the view has one place only, centred in the view.
    /// </summary>
    void GetLimits(float contentLow, float contentHigh, float scale, float center, float size, out float lowest, out float highest)
    {
        float low = contentLow * scale;
        float high = contentHigh * scale;

        if (high - low <= size)
        {
            lowest = center - (low + high) / 2f;
            highest = lowest;
        }
        else
        {
            lowest = center + size / 2f - high;
            highest = center - size / 2f - low;
        }
    }

    void GetLimitsX(out float lowest, out float highest)
    {
        GetLimits(contentMin.x, contentMax.x, transform.lossyScale.x, viewCenter.x, viewSize.x, out lowest, out highest);
    }

    void GetLimitsY(out float lowest, out float highest)
    {
        GetLimits(contentMin.y, contentMax.y, transform.lossyScale.y, viewCenter.y, viewSize.y, out lowest, out highest);
    }

    /// <summary>
    /// Keeps a position of the map within its limits on the axes that scroll; the others are left
    /// as they are.
    /// </summary>
    Vector3 ClampPosition(Vector3 position)
    {
        float lowest;
        float highest;

        if (CanScrollX())
        {
            GetLimitsX(out lowest, out highest);
            position.x = Mathf.Clamp(position.x, lowest, highest);
        }

        if (CanScrollY())
        {
            GetLimitsY(out lowest, out highest);
            position.y = Mathf.Clamp(position.y, lowest, highest);
        }

        return position;
    }

    /// <summary>
    /// Moves the map, clamped, at once or over scrollTime.
    /// </summary>
    void MoveMap(Vector3 position, bool instant)
    {
        position = ClampPosition(position);

        if (instant)
        {
            scrolling = false;
            transform.position = position;
            UpdateScrollBars();
        }
        else
        {
            scrolling = true;
            scrollFrom = transform.position;
            scrollTo = position;
            scrollElapsed = 0;
        }
    }

    /// <summary>
    /// How far the map is scrolled on each axis, from 0 to 1; 0 on an axis it cannot scroll.
    /// </summary>
    Vector2 GetScrollPercent()
    {
        Vector2 percent = Vector2.zero;
        Vector3 position = transform.position;
        float lowest;
        float highest;

        GetLimitsX(out lowest, out highest);
        if (highest > lowest)
        {
            percent.x = Mathf.Clamp01((highest - position.x) / (highest - lowest));
        }

        GetLimitsY(out lowest, out highest);
        if (highest > lowest)
        {
            percent.y = Mathf.Clamp01((highest - position.y) / (highest - lowest));
        }

        return percent;
    }

    /// <summary>
    /// Puts the bars where the map is. The map's own callbacks are held off meanwhile, so the bars
    /// do not scroll the map back. The vertical bar runs from the top, so it gets 1 - y.
    /// </summary>
    void UpdateScrollBars()
    {
        Vector2 percent = GetScrollPercent();
        WorldMapLogic worldMap = WorldMapLogic.GetInstance();

        bool ignoreCallbacks = false;
        if (worldMap != null)
        {
            ignoreCallbacks = worldMap.ignoreCallbacks;
            worldMap.ignoreCallbacks = true;
        }

        WorldMapLogic.SetHorizontalScrollValue(percent.x);
        WorldMapLogic.SetVerticalScrollValue(1f - percent.y);

        if (worldMap != null)
        {
            worldMap.ignoreCallbacks = ignoreCallbacks;
        }
    }

    /// <summary>
    /// Scrolls smoothly so the object comes to the middle of the view, as far as the map allows.
    /// </summary>
    public void ScrollToObject(GameObject obj)
    {
        if (obj == null)
        {
            return;
        }
        SetScrollAbsolute(obj.transform.position, false);
    }

    /// <summary>
    /// Scrolls so the world point comes to the middle of the view, as far as the map allows.
    /// </summary>
    public void SetScrollAbsolute(Vector3 position, bool instant = false)
    {
        CheckInit();
        Vector3 mapPosition = transform.position;
        mapPosition.x += viewCenter.x - position.x;
        mapPosition.y += viewCenter.y - position.y;
        MoveMap(mapPosition, instant);
    }

    /// <summary>
    /// Scrolls each given axis to its percent, from 0 to 1; a null axis stays where it is.
    /// </summary>
    public void SetScrollPercent(float? x, float? y)
    {
        CheckInit();
        Vector3 position = transform.position;
        float lowest;
        float highest;

        if (x.HasValue && CanScrollX())
        {
            GetLimitsX(out lowest, out highest);
            position.x = highest - Mathf.Clamp01(x.Value) * (highest - lowest);
        }

        if (y.HasValue && CanScrollY())
        {
            GetLimitsY(out lowest, out highest);
            position.y = highest - Mathf.Clamp01(y.Value) * (highest - lowest);
        }

        MoveMap(position, true);
    }

    /// <summary>
    /// The share of the map's content the view shows on each axis, from 0 to 1.
    /// </summary>
    public Vector2 GetScreenSizePercent()
    {
        CheckInit();
        Vector2 percent = Vector2.one;
        float width = GetCurrentMapWidth();
        float height = GetCurrentMapHeight();

        if (width > viewSize.x)
        {
            percent.x = viewSize.x / width;
        }

        if (height > viewSize.y)
        {
            percent.y = viewSize.y / height;
        }

        return percent;
    }

    /// <summary>
    /// How far, in world units, the view is from the left end of the content.
    /// </summary>
    public float GetCurrentMapXOffset()
    {
        CheckInit();
        float lowest;
        float highest;
        GetLimitsX(out lowest, out highest);
        return Mathf.Max(0f, highest - transform.position.x);
    }

    /// <summary>
    /// How far, in world units, the view is from the bottom end of the content.
    /// </summary>
    public float GetCurrentMapYOffset()
    {
        CheckInit();
        float lowest;
        float highest;
        GetLimitsY(out lowest, out highest);
        return Mathf.Max(0f, highest - transform.position.y);
    }

    /// <summary>
    /// The content's width in world units.
    /// </summary>
    public float GetCurrentMapWidth()
    {
        CheckInit();
        return (contentMax.x - contentMin.x) * transform.lossyScale.x;
    }

    public float GetCurrentMapHeight()
    {
        CheckInit();
        return (contentMax.y - contentMin.y) * transform.lossyScale.y;
    }

    /// <summary>
    /// Measures the view and the content again (the screen or a button changed) and keeps the map
    /// within its new limits.
    /// </summary>
    public void Resize()
    {
        CheckInit();
        UpdateView();
        UpdateBounds();

        if (scrolling)
        {
            scrollTo = ClampPosition(scrollTo);
        }
        else
        {
            MoveMap(transform.position, true);
        }
    }

    /// <summary>
    /// Fits the map's box collider to the content, so a press anywhere on the map starts a drag.
    /// </summary>
    public void SetCollider()
    {
        CheckInit();
        BoxCollider2D box = GetComponent<BoxCollider2D>();
        if (box == null)
        {
            box = gameObject.AddComponent<BoxCollider2D>();
        }
        box.offset = (contentMin + contentMax) / 2f;
        box.size = contentMax - contentMin;
    }

    /// <summary>
    /// Starts dragging the map at the pointer; the level buttons pass their presses on here.
    /// </summary>
    public void OnMouseDown()
    {
        if (IngamePopup.PopupsShown())
        {
            return;
        }
        CheckInit();
        scrolling = false;
        dragging = true;
        dragPointer = Camera.main.ScreenToWorldPoint(Input.mousePosition);
    }

    /// <summary>
    /// While the button is held, the map follows the pointer; otherwise a ScrollToObject runs on,
    /// easing out.
    /// </summary>
    void Update()
    {
        if (dragging)
        {
            if (Input.GetMouseButton(0))
            {
                Vector3 pointer = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                Vector3 position = transform.position;
                if (CanScrollX())
                {
                    position.x += pointer.x - dragPointer.x;
                }
                if (CanScrollY())
                {
                    position.y += pointer.y - dragPointer.y;
                }
                dragPointer = pointer;

                if (position != transform.position)
                {
                    MoveMap(position, true);
                }
            }
            else
            {
                dragging = false;
            }
        }
        else if (scrolling)
        {
            scrollElapsed += Time.deltaTime;
            float t = 1f;
            if (scrollTime > 0)
            {
                t = Mathf.Clamp01(scrollElapsed / scrollTime);
            }
            float eased = 1f - (1f - t) * (1f - t);
            transform.position = Vector3.Lerp(scrollFrom, scrollTo, eased);
            UpdateScrollBars();

            if (t >= 1f)
            {
                scrolling = false;
            }
        }
    }
}
