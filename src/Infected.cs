/*
 * Spreads by hit: each piece it hits that is not immune is silently killed and replaced by a new
 * Infected.
 */
using UnityEngine;

public class Infected : CandyObject
{
    public override ItemKind GetKind()
    {
        return ItemKind.Infected;
    }

    public override void OnHit(CandyObject obj)
    {
        var cell = obj.Cell;
        if (!obj.ImmuneToInfected())
        {
            obj.KillSilent(true, false);
            cell.AddInfectedCandy();
        }
    }
}
