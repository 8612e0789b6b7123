/// <summary>
/// A colorless piece that ignores neighbour connections.
/// </summary>
public class Obstacle : CandyObject
{
    public override ItemKind GetKind()
    {
        return ItemKind.Obstacle;
    }

    public override void OnConnectNeighbour(CandyObject obj)
    {
    }

}
