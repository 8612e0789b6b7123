/*
 * A colored piece that adds its color to the game logic's linked-burn list when burned or dropped.
 * It never falls itself, because OnDrop returns false.
 */
using System.Collections;

public class LinkedCandy : ColorCandy
{
    public override ItemKind GetKind()
    {
        return ItemKind.Linked;
    }

    protected override IEnumerator BurnPrivate()
    {
        The.gameLogic.toBurnLinkedCandies.Add(GetColor());
        return base.BurnPrivate();
    }

    protected override bool HasColor()
    {
        return true;
    }

    public override bool OnDrop()
    {
        The.gameLogic.toBurnLinkedCandies.Add(GetColor());
        // The linked check runs right away on drop. On burn, only the color is queued before the
        // usual kill.
        The.gameLogic.CheckLinkedCandies();
        return false;
    }
}
