/*
 * A piece whose color stays hidden until a neighbour connects or it drops. It then swaps itself
 * for a normal piece of a random color.
 */
using UnityEngine;

public class HiddenColor : CandyObject
{
    public SpriteRenderer[] clouds;
    protected override void Repaint(Color color)
    {
        foreach (var cloud in clouds)
        {
            cloud.color = color;
        }

    }
    public override void OnConnectNeighbour(CandyObject obj)
    {
        var cell = Cell;
        // The cell is kept first because KillSilent clears Cell.
        KillSilent(true, false);
        cell.AddNormalCandy(The.gameLogic.GetRandomColor());
    }

    public override ItemKind GetKind()
    {
        return ItemKind.HiddenColor;
    }

    /// <summary>
    /// The new normal piece falls in its place. Returning false stops this dead piece's own Drop.
    /// </summary>
    public override bool OnDrop()
    {
        var cell = Cell;
        KillSilent(true, false);
        cell.AddNormalCandy(The.gameLogic.GetRandomColor());
        cell.candy.Drop();
        return false;
    }


}
