using System;
using Boomlagoon.JSON;

/// <summary>
/// A friend as the server lists it; friendInfoResponse holds the friend's additional data (scores
/// per campaign, rating) once it has been asked for.
/// </summary>
public class FriendInfo : RequestDecoder<FriendInfo>
{
    public string uid;
    public string name;
    public string lastName;
    public string photo;
    public bool online;
    public FriendInfoResponse friendInfoResponse;

    private bool additionalDataReceived;

    public FriendInfo() {}

    public override string ToString()
    {
        return string.Format("FriendInfo: {0}, Name: {1} {2}, Photo: {3}, Online: {4}", uid, name, lastName, photo, online);
    }

    /// <summary>
    /// Makes sure friendInfoResponse exists, with empty data when nothing was received yet.
    /// </summary>
    public void CheckFriendInfoResponse()
    {
        if (friendInfoResponse == null)
        {
            friendInfoResponse = new FriendInfoResponse();
        }
    }

    /// <summary>
    /// Calls back with the friend's additional data: the data already received unless forceUpdate,
    /// otherwise asked from the server (made up with fake friends). Nothing is called back when
    /// the server has no data.
    /// </summary>
    public void GetAdditionalData(Action<FriendInfoResponse, FriendInfo> callback, bool forceUpdate)
    {
        if (additionalDataReceived && !forceUpdate)
        {
            callback(friendInfoResponse, this);
            return;
        }
        if (GlobalSetup.fakeFriends)
        {
            friendInfoResponse = FriendsTest.GetRandomFriendInfoResponse(this);
            additionalDataReceived = true;
            callback(friendInfoResponse, this);
            return;
        }
        Friends.GetFriendInfoResponse(this, (FriendInfoResponse response) =>
        {
            if (response == null)
            {
                return;
            }
            friendInfoResponse = response;
            additionalDataReceived = true;
            callback(friendInfoResponse, this);
        });
    }

    public static FriendInfo Deserialize(string s)
    {
        return FriendInfo.DeserializeJson(Boomlagoon.JSON.JsonObject.Parse(s));
    }

    public static FriendInfo DeserializeJson(JsonObject source)
    {
        if (source == null) return null;
        return new FriendInfo()
        {
            uid = source.GetString("uid"),
            name = source.GetString("name"),
            lastName = source.GetString("lastName"),
            photo = source.GetString("photo"),
            online = source.GetBoolean("online")
        };
    }

    public override string Serialize()
    {
        return SerializeJson().ToString();
    }

    public JsonObject SerializeJson()
    {
        return new JsonObject()
        {
            { "_t", (JSONValue)"FriendInfo" },
            { "uid", (JSONValue)this.uid },
            { "name", (JSONValue)this.name },
            { "lastName", (JSONValue)this.lastName },
            { "photo", (JSONValue)this.photo },
            { "online", (JSONValue)this.online },
        };
    }
}
