/// <summary>
/// Holds a uid with its long score value, both set at construction.
/// </summary>
public class FriendScores
{
    public string uid;
    public long scores;

    public FriendScores(string uid, long scores)
    {
        this.uid = uid;
        this.scores = scores;
    }
}
