/// <summary>
/// Request for the friend list: posts an empty JSON object to integration/getFriends.
/// </summary>
class GetFriendsRequest : AbstractRequest
{
    public GetFriendsRequest()
    {
    }

    public override string url
    {
        get
        {
            return "integration/getFriends";
        }
    }

    public override string Serialize()
    {
        return "{}";
    }
}
