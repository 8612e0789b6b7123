/// <summary>
/// A plain colored piece that counts toward the board's color totals.
/// </summary>
public class NormalCandy : ColorCandy
{
    public void ManualStart(Cell cell, ColorKind color)
    {
        base.ManualStart(cell, color);
    }

    public override ItemKind GetKind()
    {
        return ItemKind.Normal;
    }


    protected override bool HasColor()
    {
        return true;
    }
}
