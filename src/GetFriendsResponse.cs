/*
 * Holds the friends list from the server and converts it between JSON and FriendInfo objects.
 * DeserializeJson walks the "friends" array and turns each element into a FriendInfo.
 * SerializeJson writes a "_t" type tag plus that array. A null list and a missing array map to
 * each other, so the list's absence survives a round trip.
 */
using System.Collections.Generic;
using Boomlagoon.JSON;

/// <summary>
/// The player's friends as the server knows them; the answer to getFriends and to syncFriends.
/// </summary>
public class GetFriendsResponse : RequestDecoder<GetFriendsResponse>
{
    public List<FriendInfo> friends;

    public GetFriendsResponse() {}

    public static GetFriendsResponse Deserialize(string s)
    {
        return GetFriendsResponse.DeserializeJson(Boomlagoon.JSON.JsonObject.Parse(s));
    }

    /// <summary>
    /// friends stays null when the array is absent.
    /// </summary>
    public static GetFriendsResponse DeserializeJson(JsonObject source)
    {
        if (source == null) return null;
        GetFriendsResponse getFriendsResponse = new GetFriendsResponse();
        var friends = source.GetArray("friends");
        if (friends != null)
        {
            getFriendsResponse.friends = new List<FriendInfo>();
            foreach (var friend in friends)
            {
                // An element that FriendInfo.DeserializeJson turns into null is dropped, so the
                // list can be shorter than the array; three elements with one null result give two
                // friends.
                FriendInfo friendInfo = FriendInfo.DeserializeJson(friend.Obj);
                if (friendInfo != null)
                {
                    getFriendsResponse.friends.Add(friendInfo);
                }
            }
        }
        return getFriendsResponse;
    }

    public override string Serialize()
    {
        return SerializeJson().ToString();
    }

    public JsonObject SerializeJson()
    {
        JsonObject jsonObject = new JsonObject();
        jsonObject.Add("_t", (JSONValue)"GetFriendsResponse");
        // An empty list still writes an empty array, which reads back as an empty list, not null.
        if (this.friends != null)
        {
            JSONArray friendArray = new JSONArray();
            foreach (var friend in this.friends)
            {
                friendArray.Add(friend.SerializeJson());
            }
            jsonObject.Add("friends", friendArray);
        }
        return jsonObject;
    }
}
