/*
 * A colored lock. At start it chains its row and grays every row above it.
 */
using System.Collections;
using UnityEngine;

public class Lock : ColorCandy
{
    public override ItemKind GetKind()
    {
        return ItemKind.Lock;
    }

    protected override IEnumerator BurnPrivate()
    {
        // When burned, it becomes a chained normal piece of the same color, and CheckChains may
        // then release the row.
        Cell cell = Cell;
        ColorKind color = Color;
        KillSilent(true, false);
        cell.AddNormalCandy(color);
        cell.candy.SetChain();
        cell.CheckChains();
        yield break;
    }

    public override void AfterStart()
    {
        foreach (var cell in The.gameLogic.cells[Cell.row])
        {
            if (cell.candy != null && !cell.candy.chain)
            {
                cell.candy.SetChain();
            }
        }
        for (int row = 0; row < Cell.row; row++)
        {
            foreach (var cell in The.gameLogic.cells[row])
            {
                // Unity's implicit bool conversion skips empty cells and destroyed pieces.
                if (cell.candy)
                {
                    cell.candy.SetGray();
                }
            }
        }
    }

    protected override bool HasColor()
    {
        return true;
    }


    /// <summary>
    /// A Lock never takes the chain itself.
    /// </summary>
    public override void SetChain()
    {
        return;
    }
}
