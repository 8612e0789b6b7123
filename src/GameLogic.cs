using System;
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
        throw new System.NotImplementedException("Playing a level: GameLogic, the board, shooting, matching, dropping, the pinball finish, win and loss");
    }

    public void AddCollectedBall(GameObject ball)
    {
        throw new System.NotImplementedException("Playing a level: GameLogic, the board, shooting, matching, dropping, the pinball finish, win and loss");
    }

    public void AddScore(int scores, GameObject source, ColorKind color)
    {
        throw new System.NotImplementedException("Playing a level: GameLogic, the board, shooting, matching, dropping, the pinball finish, win and loss");
    }

    public void BoosterAddBall()
    {
        throw new System.NotImplementedException("Playing a level: GameLogic, the board, shooting, matching, dropping, the pinball finish, win and loss");
    }

    public void BoosterAddExplosiveBall()
    {
        throw new System.NotImplementedException("Playing a level: GameLogic, the board, shooting, matching, dropping, the pinball finish, win and loss");
    }

    public void BoosterAddMoves(int addMoves)
    {
        throw new System.NotImplementedException("Playing a level: GameLogic, the board, shooting, matching, dropping, the pinball finish, win and loss");
    }

    public void BoosterAddSuperAim()
    {
        throw new System.NotImplementedException("Playing a level: GameLogic, the board, shooting, matching, dropping, the pinball finish, win and loss");
    }

    /// <summary>
    /// Adds to fits the cells of the group of color that cell belongs to; processed holds the
    /// cells already visited.
    /// </summary>
    public void CalculateColors(ColorKind color, Cell cell, HashSet<Cell> processed, HashSet<Cell> fits)
    {
        throw new System.NotImplementedException("Playing a level: GameLogic, the board, shooting, matching, dropping, the pinball finish, win and loss");
    }

    public void CheckLinkedCandies()
    {
        throw new System.NotImplementedException("Playing a level: GameLogic, the board, shooting, matching, dropping, the pinball finish, win and loss");
    }

    public void IncBallsByColor(ColorKind color)
    {
        throw new System.NotImplementedException("Playing a level: GameLogic, the board, shooting, matching, dropping, the pinball finish, win and loss");
    }

    public void DecBallsByColor(ColorKind color)
    {
        throw new System.NotImplementedException("Playing a level: GameLogic, the board, shooting, matching, dropping, the pinball finish, win and loss");
    }

    /// <summary>
    /// Counts an object in motion (a flying shot, a falling piece); the turn ends when none is left.
    /// </summary>
    public void IncObject()
    {
        throw new System.NotImplementedException("Playing a level: GameLogic, the board, shooting, matching, dropping, the pinball finish, win and loss");
    }

    public void DecObject()
    {
        throw new System.NotImplementedException("Playing a level: GameLogic, the board, shooting, matching, dropping, the pinball finish, win and loss");
    }

    public void ForEachNeighbour(Cell cell, Action<Cell> action)
    {
        throw new System.NotImplementedException("Playing a level: GameLogic, the board, shooting, matching, dropping, the pinball finish, win and loss");
    }

    /// <summary>
    /// World position of the ball at place index of the queue.
    /// </summary>
    public Vector3 GetBulletPosition(int index)
    {
        throw new System.NotImplementedException("Playing a level: GameLogic, the board, shooting, matching, dropping, the pinball finish, win and loss");
    }

    public int GetLeftEmptyCells()
    {
        throw new System.NotImplementedException("Playing a level: GameLogic, the board, shooting, matching, dropping, the pinball finish, win and loss");
    }

    public ColorKind GetRandomColor()
    {
        throw new System.NotImplementedException("Playing a level: GameLogic, the board, shooting, matching, dropping, the pinball finish, win and loss");
    }

    public bool IsGamePlaying()
    {
        throw new System.NotImplementedException("Playing a level: GameLogic, the board, shooting, matching, dropping, the pinball finish, win and loss");
    }

    public bool IsSpellAvailable(SpellKind spell)
    {
        throw new System.NotImplementedException("Playing a level: GameLogic, the board, shooting, matching, dropping, the pinball finish, win and loss");
    }

    /// <summary>
    /// Places a shot ball that hit another piece or the ceiling; false refuses the landing.
    /// </summary>
    public bool LandCandy(Vector3 position, ColorKind color, ItemKind kind, GameObject hit, Vector2 velocity)
    {
        throw new System.NotImplementedException("Playing a level: GameLogic, the board, shooting, matching, dropping, the pinball finish, win and loss");
    }

    public void Lock()
    {
        throw new System.NotImplementedException("Playing a level: GameLogic, the board, shooting, matching, dropping, the pinball finish, win and loss");
    }

    public void Unlock()
    {
        throw new System.NotImplementedException("Playing a level: GameLogic, the board, shooting, matching, dropping, the pinball finish, win and loss");
    }

    public void PinballUnlock()
    {
        throw new System.NotImplementedException("Playing a level: GameLogic, the board, shooting, matching, dropping, the pinball finish, win and loss");
    }

    /// <summary>
    /// Moves position by delta, bouncing off the side walls; true when it bounced.
    /// </summary>
    public bool MoveAndReflect(ref Vector2 position, Vector3 delta)
    {
        throw new System.NotImplementedException("Playing a level: GameLogic, the board, shooting, matching, dropping, the pinball finish, win and loss");
    }

    public void OnEmptyCell(Cell cell)
    {
        throw new System.NotImplementedException("Playing a level: GameLogic, the board, shooting, matching, dropping, the pinball finish, win and loss");
    }

    public void OnUsedBooster()
    {
        throw new System.NotImplementedException("Playing a level: GameLogic, the board, shooting, matching, dropping, the pinball finish, win and loss");
    }

    public void SetLose(LostCondition lostCondition)
    {
        throw new System.NotImplementedException("Playing a level: GameLogic, the board, shooting, matching, dropping, the pinball finish, win and loss");
    }
}
