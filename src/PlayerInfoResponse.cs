/// <summary>
/// Plain data holder for an opponent's name, photo and rating; ToString is used for logging.
/// </summary>
public class OpponentInfoResponse
{
    public string name;
    public string photo;
    public int rating;

    public OpponentInfoResponse()
    {

    }

    public override string ToString()
    {
        return string.Format("Name: {0}, Photo: {1}, Rating: {2}", name, photo, rating);
    }
}

/// <summary>
/// Plain data holder for one synced friend's uid, name and photo.
/// </summary>
public class SyncFriendsResponse
{
    public string uid;
    public string name;
    public string photo;

    public SyncFriendsResponse()
    {
    }
}
