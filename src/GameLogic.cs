using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Conducts a match in the Game scene: the board of cells, the shots, matching, dropping, the
/// pinball finish, win and loss. Reachable through The.gameLogic while the scene lives.
/// </summary>
public class GameLogic : MonoBehaviour
{
    /// <summary>
    /// Distance between the centres of two neighbouring cells of a row, in board units.
    /// </summary>
    public const float CellWidth = 1f;

    /// <summary>
    /// Distance between two rows, in board units: the rows of the staggered grid nest into each
    /// other, so it is sqrt(3)/2 of a cell.
    /// </summary>
    public const float RowHeight = 0.8660254f;

    const float AimStep = 0.5f;

    /// <summary>
    /// Set while the match is paused (a popup, the web page); the match clock does not run then.
    /// </summary>
    internal static bool paused;

    /// <summary>
    /// Parent of every piece on the board; cell positions are local to it.
    /// </summary>
    public Transform Board;

    /// <summary>
    /// Time, in seconds, a ball takes to move to its place in the queue.
    /// </summary>
    public float ChangeColorTime = 0.3f;

    /// <summary>
    /// Centre and radius of the pinball area; a ball leaving it ends its pinball run.
    /// </summary>
    public Vector2 pinballBoundsCenter;
    public float pinballBoundsRadius = 10f;

    /// <summary>
    /// Places of the queued balls: the gun first, then the next ball.
    /// </summary>
    public Transform[] bulletPositions;

    /// <summary>
    /// Where the collected balls enter the pinball area, one every PinballInterval seconds, up to
    /// PinballSpread to either side.
    /// </summary>
    public Transform pinballStart;
    public float PinballInterval = 0.5f;
    public float PinballSpread = 5f;

    /// <summary>
    /// Rows of the board: the level's own and the empty ones under them, where shots land.
    /// </summary>
    public int RowCount = 16;

    /// <summary>
    /// Points of the aim line, and of the long one the SuperAim booster gives.
    /// </summary>
    public int AimLength = 8;
    public int SuperAimLength = 40;

    /// <summary>
    /// The board's cells, by row then column.
    /// </summary>
    internal Cell[][] cells;

    internal int score;

    /// <summary>
    /// Seconds played in this match.
    /// </summary>
    internal float passedTime;

    /// <summary>
    /// The match's limits: the level's, plus what boosters added.
    /// </summary>
    internal float TimeLimit;
    internal int MoveLimit;

    /// <summary>
    /// Shots made in this match.
    /// </summary>
    internal int moves;

    /// <summary>
    /// Colours of the linked pieces to burn at the next CheckLinkedCandies.
    /// </summary>
    internal List<ColorKind> toBurnLinkedCandies = new List<ColorKind>();

    /// <summary>
    /// Objects in motion (a shot, falling pieces) and holds on the board (Lock); the next shot
    /// waits until there are none.
    /// </summary>
    int objects;
    int locks;

    /// <summary>
    /// Shots in a row that burned something; the burns of a long run score more.
    /// </summary>
    int combo;

    /// <summary>
    /// The top-row cells that held a piece when the board was built.
    /// </summary>
    List<Cell> startTopRow = new List<Cell>();

    int bulletsMade;
    bool boardReady;
    bool pinball;
    bool finished;
    int pinballBalls;
    LostCondition lostCondition;
    Dictionary<ColorKind, int> ballsByColor = new Dictionary<ColorKind, int>();
    List<Bullet> bullets = new List<Bullet>();
    List<AimPoint> aimPoints = new List<AimPoint>();
    List<GameObject> collectedBalls = new List<GameObject>();

    public int MovesLeft
    {
        get { return Mathf.Max(0, MoveLimit - moves); }
    }

    public float TimeLeft
    {
        get { return Mathf.Max(0f, TimeLimit - passedTime); }
    }

    void Awake()
    {
        The.gameLogic = this;
    }

    void OnDestroy()
    {
        // A newer match may already have replaced the reference.
        if (The.gameLogic == this)
        {
            The.gameLogic = null;
        }
    }

    void Start()
    {
        GlobalLogic.CheckGameKind();
        LevelConfig level = The.level;
        MoveLimit = GlobalLogic.GetLimitUsingDynamicDifficulty(level, level.MoveLimit);
        TimeLimit = GlobalLogic.GetLimitUsingDynamicDifficulty(level, level.TimeLimit);
        Debug.Log("Level " + level.Name + ": " + level.WinCondition + ", moves " + MoveLimit + ", time " + TimeLimit);
        BuildBoard(level);
        foreach (ItemGeneratorConfig generator in level.ItemGenerator)
        {
            generator.Generated = 0;
        }
        SetAim(GamePrefabs.instance.Aim, AimLength);
        bullets.Add(CreateBullet(0));
        bullets.Add(CreateBullet(1));
        GameGui.instance.SetWinCondition(level.WinCondition);
        GameGui.instance.ShowObjectives();
        SoundUtils.PlaySound(SoundFxManager.instance.gameStart, 1f);
    }

    void BuildBoard(LevelConfig level)
    {
        int levelRows = level.numberOfRows;
        cells = new Cell[Mathf.Max(RowCount, levelRows + 1)][];
        for (int row = 0; row < cells.Length; row++)
        {
            cells[row] = new Cell[LevelConfig.GetNumberOfColumnsForRow(row)];
            for (int column = 0; column < cells[row].Length; column++)
            {
                cells[row][column] = new Cell(column, row);
            }
        }
        // The cells under the level's rows padded the level with rows of their own: they go again,
        // so the level stays as it was saved.
        while (level.numberOfRows > levelRows)
        {
            level.RemoveRow();
        }
        for (int row = 0; row < levelRows; row++)
        {
            foreach (Cell cell in cells[row])
            {
                cell.FillCandy(cell.CellConfig.startItem, cell.CellConfig.startColor);
            }
        }
        foreach (CandyObject candy in GetCandies())
        {
            candy.AfterStart();
        }
        startTopRow.AddRange(Array.FindAll(cells[0], delegate(Cell c) { return !c.IsEmpty(); }));
        boardReady = true;
    }

    List<CandyObject> GetCandies()
    {
        List<CandyObject> candies = new List<CandyObject>();
        foreach (Cell[] row in cells)
        {
            foreach (Cell cell in row)
            {
                if (cell.candy != null)
                {
                    candies.Add(cell.candy);
                }
            }
        }
        return candies;
    }

    void Update()
    {
        if (!IsGamePlaying())
        {
            return;
        }
        if (!paused)
        {
            passedTime += Time.deltaTime;
        }
        bool ready = objects == 0 && locks == 0;
        if (ready && IsShootingOver())
        {
            StartCoroutine(Pinball());
            return;
        }
        Vector2 direction = Camera.main.ScreenToWorldPoint(Input.mousePosition) - GetBulletPosition(0);
        // The gun shoots upwards only, and not while a popup covers the board.
        bool aiming = ready && !paused && direction.y > 0 && !IngamePopup.PopupsShown();
        if (aiming)
        {
            bullets[0].transform.rotation = Quaternion.Euler(0, 0, GetAngle(direction));
        }
        UpdateAim(direction, aiming);
        if (aiming && Input.GetMouseButtonDown(0))
        {
            Shoot();
        }
    }

    bool IsShootingOver()
    {
        return (The.level.IsMoveLimit && MovesLeft <= 0)
            || (The.level.IsTimeLimit && TimeLeft <= 0)
            || (The.level.WinCondition == WinCondition.EmptyCells && GetLeftEmptyCells() <= 0);
    }

    void Shoot()
    {
        moves++;
        Bullet bullet = bullets[0];
        bullets.RemoveAt(0);
        bullet.Launch();
        UpdateAim(Vector2.zero, false);
        for (int i = 0; i < bullets.Count; i++)
        {
            bullets[i].SetInitialPosition(i);
        }
        bullets.Add(CreateBullet(bullets.Count));
        Debug.Log("Shot " + moves + ": " + bullet.Type + " " + bullet.Color + (The.level.IsMoveLimit ? ", moves left " + MovesLeft : ""));
        if (The.level.IsMoveLimit && MovesLeft == 5)
        {
            SoundUtils.PlaySound(SoundFxManager.instance.ballsRemaining5, 1f);
        }
        else if (The.level.IsMoveLimit && MovesLeft == 1)
        {
            SoundUtils.PlaySound(SoundFxManager.instance.ballsRemainingLast, 1f);
        }
        GameGui.instance.Sync();
    }

    /// <summary>
    /// A ball for place index of the queue: a normal one of a colour on the board, or the kind of
    /// a generator whose turn it is.
    /// </summary>
    Bullet CreateBullet(int index)
    {
        ItemKind kind = ItemKind.Normal;
        ColorKind color = GetRandomColor();
        bulletsMade++;
        foreach (ItemGeneratorConfig generator in The.level.ItemGenerator)
        {
            if (generator.Interval > 0 && generator.Generated < generator.Count && bulletsMade % generator.Interval == 0)
            {
                generator.Generated++;
                kind = generator.ItemKind;
                if (generator.ColorKind != ColorKind.Random)
                {
                    color = generator.ColorKind;
                }
                break;
            }
        }
        return CreateBullet(kind, color, index);
    }

    Bullet CreateBullet(ItemKind kind, ColorKind color, int index)
    {
        GameObject prefab = Utils.GetArrayElement(GamePrefabs.instance.Bullet, (int)color, true);
        GameObject go = (GameObject)Instantiate(prefab, GetBulletPosition(index), Quaternion.identity);
        go.name = "Ball " + kind + " " + color;
        Bullet bullet = go.GetComponent<Bullet>() ?? go.AddComponent<Bullet>();
        bullet.Color = color;
        bullet.Type = kind;
        return bullet;
    }

    void SetAim(GameObject prefab, int length)
    {
        foreach (AimPoint point in aimPoints)
        {
            Destroy(point.aim);
        }
        aimPoints.Clear();
        for (int i = 0; i < length; i++)
        {
            AimPoint point = new AimPoint();
            point.aim = (GameObject)Instantiate(prefab);
            point.renderer = point.aim.GetComponent<SpriteRenderer>();
            point.CheckEnabled();
            aimPoints.Add(point);
        }
    }

    /// <summary>
    /// Lays the aim line from the gun along direction, bouncing off the walls as a shot does, up
    /// to the first piece or the ceiling; hides it when not aiming.
    /// </summary>
    void UpdateAim(Vector2 direction, bool aiming)
    {
        Vector2 position = GetBulletPosition(0);
        Vector3 step = direction.normalized * AimStep;
        foreach (AimPoint point in aimPoints)
        {
            if (MoveAndReflect(ref position, step))
            {
                step.x = -step.x;
            }
            aiming = aiming && !IsBoardAt(position);
            point.aim.transform.position = position;
            point.enabled = aiming;
            point.CheckEnabled();
        }
    }

    static bool IsBoardAt(Vector2 position)
    {
        foreach (Collider2D c in Physics2D.OverlapCircleAll(position, CellWidth / 2))
        {
            if (c.gameObject.layer == LayerMask.NameToLayer("Candy") || c.gameObject.layer == LayerMask.NameToLayer("Ceil"))
            {
                return true;
            }
        }
        return false;
    }

    public static void Pause()
    {
        paused = true;
    }

    public static void Unpause()
    {
        paused = false;
    }

    /// <summary>
    /// Local position on the board of a cell. Row 0 is at the top and the rows go down; even rows
    /// hold 17 cells and odd rows 16, shifted by half a cell, and every row is centred on x = 0.
    /// For example, cell 0 of row 0 is at (-8, 0) and cell 0 of row 1 at (-7.5, -0.866).
    /// </summary>
    public static Vector3 GetTargetPosition(int column, int row)
    {
        int columnCount = LevelConfig.GetNumberOfColumnsForRow(row);
        float x = (column - (columnCount - 1) / 2f) * CellWidth;
        float y = -row * RowHeight;
        return new Vector3(x, y, 0);
    }

    /// <summary>
    /// The z rotation, in degrees, that turns the up direction into the direction of velocity:
    /// straight up gives 0, left gives 90 and right gives -90.
    /// </summary>
    public static float GetAngle(Vector2 velocity)
    {
        return Mathf.Atan2(-velocity.x, velocity.y) * Mathf.Rad2Deg;
    }

    public GameObject AddChild(GameObject prefab, Vector3 localPosition)
    {
        if (prefab == null)
        {
            return null;
        }
        GameObject child = (GameObject)Instantiate(prefab);
        child.transform.parent = Board;
        child.transform.localPosition = localPosition;
        return child;
    }

    /// <summary>
    /// Keeps a collected ball, hidden, for the pinball finish.
    /// </summary>
    public void AddCollectedBall(GameObject ball)
    {
        collectedBalls.Add(ball);
        Debug.Log("Collected " + ball.name + ", balls for the pinball: " + collectedBalls.Count);
    }

    public void AddScore(int scores, GameObject source, ColorKind color)
    {
        score += scores;
        Debug.Log("+" + scores + " for " + color + " at " + source.name + ", score " + score);
        GameGui.instance.Sync();
    }

    public void BoosterAddBall()
    {
        MoveLimit++;
        Debug.Log("Booster: an extra ball, moves left " + MovesLeft);
    }

    public void BoosterAddExplosiveBall()
    {
        Destroy(bullets[0].gameObject);
        bullets[0] = CreateBullet(ItemKind.Explosive, ColorKind.Random, 0);
        Debug.Log("Booster: the next ball is explosive");
    }

    public void BoosterAddMoves(int addMoves)
    {
        MoveLimit += addMoves;
        Debug.Log("Booster: " + addMoves + " more moves, moves left " + MovesLeft);
    }

    public void BoosterAddSuperAim()
    {
        SetAim(GamePrefabs.instance.AimBig, SuperAimLength);
        Debug.Log("Booster: the long aim, " + SuperAimLength + " points");
    }

    /// <summary>
    /// Adds to fits the cells of the group of color that cell belongs to; processed holds the
    /// cells already visited.
    /// </summary>
    public void CalculateColors(ColorKind color, Cell cell, HashSet<Cell> processed, HashSet<Cell> fits)
    {
        if (!processed.Add(cell))
        {
            return;
        }
        BaseColorCandy candy = cell.candy as BaseColorCandy;
        if (candy == null || !candy.FitColor(color))
        {
            return;
        }
        fits.Add(cell);
        ForEachNeighbour(cell, delegate(Cell c)
        {
            CalculateColors(color, c, processed, fits);
        });
    }

    /// <summary>
    /// Burns the linked pieces of the colours queued in toBurnLinkedCandies. The burning pieces
    /// queue their colour again: the colours taken here are done with after the burn.
    /// </summary>
    public void CheckLinkedCandies()
    {
        List<ColorKind> colors = new List<ColorKind>(toBurnLinkedCandies);
        toBurnLinkedCandies.Clear();
        if (colors.Count == 0)
        {
            return;
        }
        List<Cell> linked = new List<Cell>();
        foreach (CandyObject candy in GetCandies())
        {
            if (candy is LinkedCandy && colors.Contains(candy.GetColor()))
            {
                linked.Add(candy.Cell);
            }
        }
        Burn(linked);
        toBurnLinkedCandies.RemoveAll(delegate(ColorKind c) { return colors.Contains(c); });
    }

    public void IncBallsByColor(ColorKind color)
    {
        int count;
        ballsByColor.TryGetValue(color, out count);
        ballsByColor[color] = count + 1;
    }

    public void DecBallsByColor(ColorKind color)
    {
        int count;
        ballsByColor.TryGetValue(color, out count);
        ballsByColor[color] = count - 1;
    }

    /// <summary>
    /// Counts an object in motion (a flying shot, a falling piece); the turn ends when none is left.
    /// </summary>
    public void IncObject()
    {
        objects++;
    }

    public void DecObject()
    {
        objects--;
    }

    /// <summary>
    /// The neighbours of a cell in the staggered grid: two in its row, and two in the row above
    /// and below, whose cells sit half a cell to the left (even rows) or to the right (odd rows).
    /// </summary>
    public void ForEachNeighbour(Cell cell, Action<Cell> action)
    {
        int shift = cell.row % 2 == 0 ? -1 : 0;
        Neighbour(cell.column - 1, cell.row, action);
        Neighbour(cell.column + 1, cell.row, action);
        for (int row = cell.row - 1; row <= cell.row + 1; row += 2)
        {
            Neighbour(cell.column + shift, row, action);
            Neighbour(cell.column + shift + 1, row, action);
        }
    }

    void Neighbour(int column, int row, Action<Cell> action)
    {
        if (row >= 0 && row < cells.Length && column >= 0 && column < cells[row].Length)
        {
            action(cells[row][column]);
        }
    }

    /// <summary>
    /// World position of the ball at place index of the queue.
    /// </summary>
    public Vector3 GetBulletPosition(int index)
    {
        return bulletPositions[Mathf.Min(index, bulletPositions.Length - 1)].position;
    }

    /// <summary>
    /// Top-row cells still to empty under WinCondition.EmptyCells: the target less the top-row
    /// cells that held a piece at the start and are empty now, so a refilled one counts again;
    /// below zero once more are empty than the level asks.
    /// </summary>
    public int GetLeftEmptyCells()
    {
        return The.level.TargetEmptyCells - startTopRow.FindAll(delegate(Cell c) { return c.IsEmpty(); }).Count;
    }

    /// <summary>
    /// A colour still on the board; any colour of the level while the board is built or once it
    /// has none left.
    /// </summary>
    public ColorKind GetRandomColor()
    {
        List<ColorKind> colors = new List<ColorKind>();
        if (boardReady)
        {
            foreach (KeyValuePair<ColorKind, int> pair in ballsByColor)
            {
                if (pair.Value > 0)
                {
                    colors.Add(pair.Key);
                }
            }
        }
        if (colors.Count == 0)
        {
            for (int i = 0; i < The.level.numberOfColours; i++)
            {
                colors.Add((ColorKind)(i + CellConfig.ColorOffset));
            }
        }
        return colors[UnityEngine.Random.Range(0, colors.Count)];
    }

    /// <summary>
    /// True while shooting: not yet in the pinball finish and not ended.
    /// </summary>
    public bool IsGamePlaying()
    {
        return !pinball && !finished;
    }

    /// <summary>
    /// Only a booster whose cast does something here: the move boosters need a level with a move
    /// limit, the long aim and the explosive ball suit every level; the others have no cast.
    /// </summary>
    public bool IsSpellAvailable(SpellKind spell)
    {
        switch (spell)
        {
        case SpellKind.AddMoves:
        case SpellKind.AdditionalBall:
            return The.level.IsMoveLimit;
        case SpellKind.SuperAim:
        case SpellKind.ExplosiveBall:
            return true;
        }
        return false;
    }

    /// <summary>
    /// Places a shot ball that hit another piece or the ceiling; false refuses the landing.
    /// </summary>
    public bool LandCandy(Vector3 position, ColorKind color, ItemKind kind, GameObject hit, Vector2 velocity)
    {
        // The free slots by what it hit: around the piece, or along the top row under the ceiling.
        List<Cell> free = new List<Cell>();
        CandyObject hitCandy = hit.GetComponent<CandyObject>();
        if (hitCandy != null && hitCandy.Cell != null)
        {
            ForEachNeighbour(hitCandy.Cell, delegate(Cell c)
            {
                if (c.IsEmpty())
                {
                    free.Add(c);
                }
            });
        }
        else if (hit.layer == LayerMask.NameToLayer("Ceil"))
        {
            free.AddRange(Array.FindAll(cells[0], delegate(Cell c) { return c.IsEmpty(); }));
        }
        Vector3 local = Board.InverseTransformPoint(position);
        Cell cell = null;
        foreach (Cell c in free)
        {
            if (cell == null || Vector3.Distance(local, c.localPosition) < Vector3.Distance(local, cell.localPosition))
            {
                cell = c;
            }
        }
        if (cell == null)
        {
            Debug.Log("No free cell by " + hit.name);
            return false;
        }
        cell.FillCandy(kind, color);
        Debug.Log("Landed " + kind + " " + color + " at " + cell);
        Turn(cell, hitCandy);
        return true;
    }

    /// <summary>
    /// What follows a landing: the hit piece and the neighbours react, a group of three or more
    /// that fits burns, what no longer hangs drops, and every piece takes the move.
    /// </summary>
    void Turn(Cell cell, CandyObject hitCandy)
    {
        if (hitCandy != null)
        {
            hitCandy.OnHit(cell.candy);
        }
        // The hit may have changed the new piece (Infected, Death).
        CandyObject candy = cell.candy;
        ForEachNeighbour(cell, delegate(Cell c)
        {
            if (c.candy != null)
            {
                c.candy.OnNeighbourConnectAnimation(cell.localPosition);
                c.candy.OnConnectNeighbour(candy);
            }
        });
        // An any-colour ball tries the colours around it.
        List<ColorKind> colors = new List<ColorKind>();
        colors.Add(candy.GetColor());
        if (candy is AnyColorCandy)
        {
            ForEachNeighbour(cell, delegate(Cell c)
            {
                if (c.candy != null)
                {
                    colors.Add(c.candy.GetColor());
                }
            });
        }
        HashSet<Cell> toBurn = new HashSet<Cell>();
        if (candy is ExplosiveCandy)
        {
            toBurn.Add(cell);
        }
        foreach (ColorKind color in colors)
        {
            HashSet<Cell> fits = new HashSet<Cell>();
            CalculateColors(color, cell, new HashSet<Cell>(), fits);
            if (fits.Count >= 3)
            {
                toBurn.UnionWith(fits);
            }
        }
        if (Burn(toBurn) > 0)
        {
            combo++;
            if (combo > 1)
            {
                SoundUtils.PlaySound(SoundFxManager.instance.chainProgress, 1f);
            }
        }
        else
        {
            if (combo > 1)
            {
                SoundUtils.PlaySound(SoundFxManager.instance.chainEnded, 1f);
            }
            combo = 0;
        }
        ForEachNeighbour(cell, delegate(Cell c)
        {
            if (c.candy != null)
            {
                c.candy.OnConnectNeighbourAfterCheckBurn(candy);
            }
        });
        CheckLinkedCandies();
        DropUnhanging();
        foreach (CandyObject piece in GetCandies())
        {
            if (piece.Cell != null)
            {
                piece.AfterMove();
            }
        }
        GameGui.instance.Sync();
        // A piece in the last row of the board leaves no way for a shot past it.
        if (Array.Exists(cells[cells.Length - 1], delegate(Cell c) { return !c.IsEmpty(); }))
        {
            SetLose(LostCondition.NoPossibleMoves);
        }
    }

    /// <summary>
    /// Burns the pieces of the cells that can burn, and those around every explosive one among
    /// them; returns how many burned. Each scores CandyBaseScore, more in a run of burning shots,
    /// double from DoubleScoreModeStart shots on.
    /// </summary>
    int Burn(ICollection<Cell> toBurn)
    {
        List<Cell> list = new List<Cell>(toBurn);
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].candy is ExplosiveCandy)
            {
                ForEachNeighbour(list[i], delegate(Cell c)
                {
                    if (c.candy != null && !list.Contains(c))
                    {
                        list.Add(c);
                    }
                });
            }
        }
        // What burns is decided first: a burning lock frees its row only for the next shots.
        List<CandyObject> burning = new List<CandyObject>();
        foreach (Cell cell in list)
        {
            if (cell.candy != null && cell.candy.CanBurn())
            {
                burning.Add(cell.candy);
            }
        }
        int candyScore = (ScoresSetup.CandyBaseScore + ScoresSetup.SucessefullComboMult * combo) * (combo >= ScoresSetup.DoubleScoreModeStart ? 2 : 1);
        foreach (CandyObject candy in burning)
        {
            AddScore(candyScore, candy.gameObject, candy.GetColor());
            candy.BurnCoroutine();
        }
        return burning.Count;
    }

    /// <summary>
    /// Drops every piece that no longer hangs from the top row through its neighbours.
    /// </summary>
    void DropUnhanging()
    {
        List<Cell> hanging = new List<Cell>(Array.FindAll(cells[0], delegate(Cell c) { return !c.IsEmpty(); }));
        HashSet<Cell> reached = new HashSet<Cell>(hanging);
        for (int i = 0; i < hanging.Count; i++)
        {
            ForEachNeighbour(hanging[i], delegate(Cell c)
            {
                if (!c.IsEmpty() && reached.Add(c))
                {
                    hanging.Add(c);
                }
            });
        }
        foreach (CandyObject candy in GetCandies())
        {
            // A linked piece that does not drop may burn others of its colour meanwhile.
            if (candy.Cell != null && !reached.Contains(candy.Cell))
            {
                candy.Drop();
            }
        }
    }

    public void Lock()
    {
        locks++;
    }

    /// <summary>
    /// Releases a hold on the board. A collected ball calls it too, with no hold of its own.
    /// </summary>
    public void Unlock()
    {
        if (locks > 0)
        {
            locks--;
        }
    }

    /// <summary>
    /// A pinball ball is over.
    /// </summary>
    public void PinballUnlock()
    {
        pinballBalls--;
    }

    /// <summary>
    /// The collected balls enter the pinball area one by one; once every one is over the result
    /// is decided.
    /// </summary>
    IEnumerator Pinball()
    {
        pinball = true;
        UpdateAim(Vector2.zero, false);
        foreach (Bullet bullet in bullets)
        {
            Destroy(bullet.gameObject);
        }
        bullets.Clear();
        Debug.Log("Pinball: " + collectedBalls.Count + " balls");
        GameGui.instance.StartPinball();
        SoundUtils.PlaySound(SoundFxManager.instance.pinballStart, 1f);
        pinballBalls = collectedBalls.Count;
        foreach (GameObject ball in collectedBalls)
        {
            ball.transform.position = pinballStart.position + new Vector3(UnityEngine.Random.Range(-PinballSpread, PinballSpread), 0, 0);
            NGUITools.SetActive(ball, true);
            yield return new WaitForSeconds(PinballInterval);
        }
        collectedBalls.Clear();
        while (pinballBalls > 0)
        {
            yield return null;
        }
        LevelConfig level = The.level;
        if (level.WinCondition == WinCondition.Scores ? score >= level.TargetScore : level.WinCondition == WinCondition.EmptyCells && GetLeftEmptyCells() <= 0)
        {
            StartCoroutine(EndLevel(true));
        }
        else
        {
            SetLose(level.IsTimeLimit && TimeLeft <= 0 ? LostCondition.TimeOut : LostCondition.MovesOut);
        }
    }

    /// <summary>
    /// Moves position by delta, bouncing off the side walls; true when it bounced. A ball bounces
    /// where its centre reaches the centres of the outer cells of the long rows.
    /// </summary>
    public bool MoveAndReflect(ref Vector2 position, Vector3 delta)
    {
        float left = Board.TransformPoint(GetTargetPosition(0, 0)).x;
        float right = Board.TransformPoint(GetTargetPosition(LevelConfig.MaxColumnCount - 1, 0)).x;
        position += new Vector2(delta.x, delta.y);
        if (position.x < left)
        {
            position.x = 2 * left - position.x;
            return true;
        }
        if (position.x > right)
        {
            position.x = 2 * right - position.x;
            return true;
        }
        return false;
    }

    public void OnEmptyCell(Cell cell)
    {
        if (boardReady && cell.row == 0)
        {
            GameGui.instance.SyncStarCount(cell);
        }
    }

    public void OnUsedBooster()
    {
        GameGui.instance.Sync();
    }

    /// <summary>
    /// Ends the level as lost, at once.
    /// </summary>
    public void SetLose(LostCondition lostCondition)
    {
        if (finished)
        {
            return;
        }
        this.lostCondition = lostCondition;
        StartCoroutine(EndLevel(false));
    }

    /// <summary>
    /// A win records the level and pays its reward, a loss counts as a failure; then, once the
    /// player has closed the messages, back to the map or to the editor.
    /// </summary>
    IEnumerator EndLevel(bool win)
    {
        finished = true;
        UpdateAim(Vector2.zero, false);
        LevelConfig level = The.level;
        if (win)
        {
            int stars = 0;
            for (int i = 1; i <= 3; i++)
            {
                if (score >= level.GetNeededScoreFor(i))
                {
                    stars = i;
                }
            }
            Debug.Log("Level won: " + level.Name + ", score " + score + ", stars " + stars);
            SoundUtils.PlaySound(SoundFxManager.instance.gameWin, 1f);
            if (The.gameKind == GameKind.Campaign)
            {
                bool justCompleted = !ProgressLogic.IsLevelCompleted(level);
                ProgressLogic.SetLevelCompleted(level.Campaign, level.Index, score);
                GlobalLogic.ApplyReward(level, justCompleted);
                if (Share.AutoShare())
                {
                    Share.ShareWin(stars, DifficultyLevel.Normal, true);
                }
            }
        }
        else
        {
            Debug.Log("Level lost: " + level.Name + ", score " + score + ": " + level.GetLostTargetText(lostCondition).Replace("\n", " "));
            SoundUtils.PlaySound(SoundFxManager.instance.gameLost, 1f);
            GlobalLogic.UpdateTimesFailed();
        }
        yield return new WaitForSeconds(2);
        while (IngamePopup.PopupsShown())
        {
            yield return null;
        }
        if (The.gameKind == GameKind.Editor)
        {
            ScenesLogic.LoadEditor();
        }
        else
        {
            ScenesLogic.LoadMap();
        }
    }
}
