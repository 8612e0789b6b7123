/*
 * A board cell: its grid position, its level config and the piece it holds. FillCandy resolves a
 * Random color first. It then makes the prefab for the item kind, and the piece's ManualStart
 * links that piece back into this cell. CheckChains and GetEstimatedScore read the whole board
 * through the game logic to update chain and gray states and to rate a color choice at this cell.
 */
using System;
using UnityEngine;
using GoogleSpreadsheets;
using System.Collections.Generic;

public class Cell
{
    internal CellConfig CellConfig;
    internal int column;
    internal int row;
    internal Vector3 localPosition;

    /// <summary>
    /// Set by a piece's SetCellRaw and cleared by its ClearCell. Null means the cell is empty.
    /// </summary>
    internal CandyObject candy;

    public Cell(int column, int row)
    {
        this.column = column;
        this.row = row;
        // The config and the local position are fixed when the cell is built. globalPosition maps
        // the local position through the Board transform.
        CellConfig = The.level.GetCell(column, row);
        localPosition = GameLogic.GetTargetPosition(column, row);
    }

    public Vector2 globalPosition
    {
        get { return The.gameLogic.Board.TransformPoint(localPosition); }
    }
    public override string ToString()
    {
        return string.Format("{0}x{1}", column, row);
    }

    public void FillCandy(ItemKind kind, ColorKind color)
    {
        // A Random color is resolved here for every kind, even kinds that ignore the color.
        if (color == ColorKind.Random)
        {
            color = The.gameLogic.GetRandomColor();
        }
        switch (kind)
        {
            case ItemKind.Normal:
                AddNormalCandy(color);
                break;
            case ItemKind.Lock:
                AddLockCandy(color);
                break;
            case ItemKind.Bomb:
                AddBombCandy(color);
                break;
            case ItemKind.AnyColor:
                AddAnyColorCandy();
                break;
            case ItemKind.Infected:
                AddInfectedCandy();
                break;
            case ItemKind.HiddenColor:
                AddHiddenColorCandy();
                break;
            case ItemKind.Linked:
                AddLinkedCandy(color);
                break;
            case ItemKind.Death:
                AddDeathCandy();
                break;
            case ItemKind.Obstacle:
                AddObstacleCandy();
                break;
            // Mirrors get only a prefab and no piece component. ManualStart never runs, so candy
            // stays null for them.
            case ItemKind.Mirror1:
            case ItemKind.Mirror2:
                AddObstacle(kind);
                break;
            case ItemKind.Explosive:
                AddExplosiveCandy();
                break;
            // None leaves the cell empty. Kinds not listed, such as BombActive or Dna, reach the
            // error log below.
            case ItemKind.None:
                break;
            default:
                Debug.LogError("Unknown type " + CellConfig.startItem);
                break;
        }
    }

    /// <summary>
    /// Logs when no prefab object comes back and returns whatever AddChild gave.
    /// </summary>
    private GameObject AddObstacle(ItemKind kind)
    {
        GameObject prefab = The.gameLogic.AddChild(GamePrefabs.instance.GetPrefab(kind, ColorKind.Random), localPosition);
        if (prefab == null)
        {
            Debug.LogError("Obstacle kind not found:" + kind);
        }
        return prefab;
    }

    /// <summary>
    /// Every Add method follows the same pattern. It reuses the prefab's own component if there is
    /// one, otherwise it adds one. ManualStart then places the piece in this cell and counts its
    /// color.
    /// </summary>
    public void AddNormalCandy(ColorKind color)
    {
        var g = The.gameLogic.AddChild(GamePrefabs.instance.GetPrefab(ItemKind.Normal, color), localPosition);
        var candy = g.GetComponent<NormalCandy>() ?? g.AddComponent<NormalCandy>();
        candy.ManualStart(this, color);
    }

    public void AddLockCandy(ColorKind color)
    {
        var g = The.gameLogic.AddChild(GamePrefabs.instance.GetPrefab(ItemKind.Lock, color), localPosition);
        var candy = g.GetComponent<Lock>() ?? g.AddComponent<Lock>();
        candy.ManualStart(this, color);
    }

    public void AddBombCandy(ColorKind color)
    {
        var g = The.gameLogic.AddChild(GamePrefabs.instance.GetPrefab(ItemKind.Bomb, color), localPosition);
        var candy = g.GetComponent<BombWithTimer>() ?? g.AddComponent<BombWithTimer>();
        // The bomb also takes the cell's config param.
        candy.ManualStart(this, color, CellConfig.param);
    }

    public void AddAnyColorCandy()
    {
        var g = The.gameLogic.AddChild(GamePrefabs.instance.GetPrefab(ItemKind.AnyColor, ColorKind.Random), localPosition);
        var candy = g.GetComponent<AnyColorCandy>() ?? g.AddComponent<AnyColorCandy>();
        candy.ManualStart(this);
    }

    public void AddExplosiveCandy()
    {
        var g = The.gameLogic.AddChild(GamePrefabs.instance.GetPrefab(ItemKind.Explosive, ColorKind.Random), localPosition);
        var candy = g.GetComponent<ExplosiveCandy>() ?? g.AddComponent<ExplosiveCandy>();
        candy.ManualStart(this);
    }

    public void AddInfectedCandy()
    {
        var g = The.gameLogic.AddChild(GamePrefabs.instance.GetPrefab(ItemKind.Infected, ColorKind.Random), localPosition);
        var candy = g.GetComponent<Infected>() ?? g.AddComponent<Infected>();
        candy.ManualStart(this);
    }

    public void AddLinkedCandy(ColorKind color)
    {
        var g = The.gameLogic.AddChild(GamePrefabs.instance.GetPrefab(ItemKind.Linked, color), localPosition);
        var candy = g.GetComponent<LinkedCandy>() ?? g.AddComponent<LinkedCandy>();
        candy.ManualStart(this, color);
    }

    public void AddHiddenColorCandy()
    {
        var g = The.gameLogic.AddChild(GamePrefabs.instance.GetPrefab(ItemKind.HiddenColor, ColorKind.Random), localPosition);
        var candy = g.GetComponent<HiddenColor>() ?? g.AddComponent<HiddenColor>();
        candy.ManualStart(this);
    }

    public void AddDeathCandy()
    {
        var g = The.gameLogic.AddChild(GamePrefabs.instance.GetPrefab(ItemKind.Death, ColorKind.Random), localPosition);
        var candy = g.GetComponent<Death>() ?? g.AddComponent<Death>();
        candy.ManualStart(this);
    }

    public void AddObstacleCandy()
    {
        var g = The.gameLogic.AddChild(GamePrefabs.instance.GetPrefab(ItemKind.Obstacle, ColorKind.Random), localPosition);
        var candy = g.GetComponent<Obstacle>() ?? g.AddComponent<Obstacle>();
        candy.ManualStart(this);
    }

    public void OnCandyKilled()
    {
    }

    public bool IsEmpty()
    {
        return candy == null;
    }

    /// <summary>
    /// Runs only once every piece left in this row is chained. Empty cells do not stop it. It then
    /// clears the row's chains, ungrays the rows from the Lock's row up to just before this row,
    /// and chains the Lock's row.
    /// </summary>
    public void CheckChains()
    {
        foreach (var c in The.gameLogic.cells[row])
        {
            if (c.candy != null && !c.candy.chain)
            {
                return;
            }
        }
        foreach (var c in The.gameLogic.cells[row])
        {
            if (c.candy != null)
            {
                c.candy.RemoveChain();
            }
        }
        // lockRow ends as the row of the last Lock met while scanning all cells. It stays 0 if no
        // Lock is found.
        int lockRow = 0;
        bool foundLock = false;
        foreach (var cells in The.gameLogic.cells)
        {
            foreach (var c in cells)
            {
                if (c.candy is Lock)
                {
                    lockRow = c.row;
                    foundLock = true;
                }
            }
        }
        Debug.Log("Remove chain from row " + lockRow);
        // For example, if this is row 4 and a Lock remains at row 2, rows 2 and 3 are ungrayed,
        // then row 2 is chained. Lock.SetChain is a no-op, so the Lock itself stays unchained.
        for (int row = lockRow; row < this.row; row++)
        {
            foreach (var c in The.gameLogic.cells[row])
            {
                if (c.candy != null)
                {
                    c.candy.UnsetGray();
                }
            }
        }
        if (foundLock)
        {
            foreach (var c in The.gameLogic.cells[lockRow])
            {
                if (c.candy != null)
                {
                    c.candy.SetChain();
                }
            }
        }
    }

    /// <summary>
    /// Rates placing the given color here. It starts at minus the row, then adjusts for each
    /// neighbour and for each matching cell gathered.
    /// </summary>
    public int GetEstimatedScore(ColorKind color)
    {
        // currently we need to maximize scores and minimize death and infect
        int result = -row; // top is better
        // Both sets are shared across every neighbour call, so cells that CalculateColors gathers
        // from different neighbours land in one fits set.
        HashSet<Cell> processed=new HashSet<Cell>();
        HashSet<Cell> fits=new HashSet<Cell>();

        // Each neighbour holding Death costs 1000, each holding Infected costs 200, and each
        // matching BombWithTimer adds 10.
        The.gameLogic.ForEachNeighbour(this, c =>
                                                 {
                                                     if (c.candy is Death)
                                                     {
                                                         result -= 1000;
                                                     }
                                                     if (c.candy is Infected)
                                                     {
                                                         result -= 200;
                                                     }
                                                     var fitColorCandy = c.candy as BaseColorCandy;
                                                     if (fitColorCandy!=null && fitColorCandy.FitColor(color))
                                                     {
                                                         if (fitColorCandy is BombWithTimer)
                                                         {
                                                             result += 10; // any bomb is good
                                                         }
                                                     }
                                                     The.gameLogic.CalculateColors(color, c,processed,fits);
                                                 });
        // add points for fits
        foreach (var c in fits)
        {
            // Each matching fit adds 10, and a matching Lock or BombWithTimer adds 100 more. For
            // example, at row 3 with one Infected neighbour, two matching normal pieces and one
            // matching Lock, the score is -3 - 200 + 20 + 110 = -73.
            var fitColorCandy = c.candy as BaseColorCandy;
            if (fitColorCandy != null && fitColorCandy.FitColor(color))
            {
                result += 10;
                if (fitColorCandy is Lock)
                {
                    result += 100; // locks are okay
                }
                else
                if (fitColorCandy is BombWithTimer)
                {
                    result += 100; // bombs are okay
                }
            }
        }

        return result;
    }
}
