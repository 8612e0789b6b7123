/*
 * Makes fake friend data for testing, such as random names, uids, photos, lives, ratings and
 * campaign scores, using Unity's Random. GetRandomFriendInfosDictionary builds a uid-keyed set
 * from GetRandomFriendInfos and also starts SyncTestFriends. That call posts one fixed friend to
 * the server and passes the returned list to Friends.UpdateFriends when it completes.
 */
using System.Collections.Generic;
using UnityEngine;

internal static class FriendsTest
{
    /// <summary>
    /// One campaign with levels 1 to 7, so lastLevel 7 matches the highest key. Random.Range(-100,
    /// 200) on ints excludes the upper bound, so each score falls from -100 to 199.
    /// </summary>
    private static CampaignInfo GetRandomGampaignInfo()
    {
        return new CampaignInfo()
        {
            lastLevel = 7,
            levelScores = new DictionaryFixed<int, int>()
            {
                {1, Random.Range(-100, 200)},
                {2, Random.Range(-100, 200)},
                {3, Random.Range(-100, 200)},
                {4, Random.Range(-100, 200)},
                {5, Random.Range(-100, 200)},
                {6, Random.Range(-100, 200)},
                {7, Random.Range(-100, 200)},
            },
        };
    }

    /// <summary>
    /// Holds only FirstCampaign, filled by GetRandomGampaignInfo.
    /// </summary>
    private static LevelsStatus GetRandomCampaignsStatus()
    {
        return new LevelsStatus()
        {
            levels = new DictionaryFixed<Campaign, CampaignInfo>()
            {
                {Campaign.FirstCampaign, GetRandomGampaignInfo()},
            },
        };
    }

    /// <summary>
    /// Appends " - R" to the friend's names so random data is easy to tell apart. livesAmount falls
    /// from 0 to 4 and rating from 0 to 1999, since the integer upper bound is exclusive.
    /// </summary>
    public static FriendInfoResponse GetRandomFriendInfoResponse(FriendInfo friend)
    {
        return new FriendInfoResponse()
        {
            name = friend.name + " - R",
            lastName = friend.lastName + " - R",
            online = true,
            livesAmount = Random.Range(0, 5),
            rating = Random.Range(0, 2000),
            campaigns = GetRandomCampaignsStatus(),
        };
    }

    /// <summary>
    /// Random uids come from only 1000 seeds and can repeat, so the first friend with each uid is
    /// kept. The server sync started here runs on its own and does not change the returned
    /// dictionary.
    /// </summary>
    public static DictionaryFixed<string, FriendInfo> GetRandomFriendInfosDictionary()
    {
        var list = GetRandomFriendInfos();
        var result = new DictionaryFixed<string, FriendInfo>();
        foreach (var fInfo in list)
        {
            if (!result.ContainsKey(fInfo.uid))
            {
                result.Add(fInfo.uid, fInfo);
            }
        }
        SyncTestFriends();
        return result;
    }

    public static string GenerateRandomUID()
    {
        // Hashes an integer from 0 to 999, so there are at most 1000 distinct uids and equal draws
        // give equal uids.
        var uid = Encryption.HashString(Random.Range(0, 1000).ToString());
        return uid;
    }

    public static FriendInfo GetRandomFriendInfo()
    {
        return new FriendInfo()
        {
            name = GenerateRandomName(),
            lastName = GenerateRandomLastName(),
            online = true,
            photo = GenerateRandomPhoto(),
            uid = GenerateRandomUID(),
        };
    }

    public static string GetSyncFriendsString()
    {
        // JSON array holding one friend with uid, name, photo and lastName, the same values
        // SyncTestFriends uses.
        return "[{\"uid\":\"5f3a9c1e7b2d4068a1c3e5f7092b4d6f8a0c2e41\",\"name\":\"Testik\",\"photo\":\"http://photos.example/u0001/avatar.jpg\",\"lastName\":\"Samplov\"}]";
    }

    public static void SyncTestFriends()
    {
        var aNewFriendsList = new List<AbstractRequest>();
        // Starts from a random friend, but every field that SyncFriend receives is then
        // overwritten with fixed values.
        var friendInfo = GetRandomFriendInfo();
        friendInfo.uid = "5f3a9c1e7b2d4068a1c3e5f7092b4d6f8a0c2e41";
        friendInfo.name = "Testik";
        friendInfo.lastName = "Samplov";
        friendInfo.photo = "http://photos.example/u0001/avatar.jpg";
        aNewFriendsList.Add(new SyncFriend(friendInfo.uid, friendInfo.name, friendInfo.photo, string.Empty, null));
        // The friend is sent as the array part of a sync request. On success the response is
        // decoded as a friend list and replaces the cache through UpdateFriends; on failure it is
        // only logged.
        Server.SendPostRequestArray(SyncFriendsRequest.CreateSyncFriendsRequest(null), aNewFriendsList,
            (request) =>
            {
                Debug.Log("Sync my friends done");
                var getFriendsResponse = WWWRequestEncoder.DecodeResponse<GetFriendsResponse>(request, GetFriendsResponse.Deserialize);
                Friends.UpdateFriends(getFriendsResponse.friends);
            }, (request) =>
            {
                Debug.Log("SyncFriendsRequest Failed");

            });
    }

    public static string GenerateRandomName()
    {
        var names = new List<string>();
        names.Add("David");
        names.Add("Carol");
        names.Add("Michael");
        names.Add("Richard");
        names.Add("Michael");
        names.Add("Michelle");
        names.Add("Patricia");
        names.Add("James");
        names.Add("Sandra");
        names.Add("Nancy");
        names.Add("Elizabeth");
        names.Add("Michael");
        names.Add("Richard");
        names.Add("William");
        names.Add("Deborah");
        // The exclusive integer upper bound keeps the index between 0 and Count - 1.
        return names[Random.Range(0, names.Count)];
    }

    public static string GenerateRandomLastName()
    {
        var lastNames = new List<string>();
        lastNames.Add("Walker");
        lastNames.Add("Miller");
        lastNames.Add("Flores");
        lastNames.Add("Jackson");
        lastNames.Add("Lopez");
        lastNames.Add("Morgan");
        lastNames.Add("Gonzalez");
        lastNames.Add("Robinson");
        lastNames.Add("Hill");
        lastNames.Add("Jenkins");
        lastNames.Add("Jordan");
        lastNames.Add("Watson");
        lastNames.Add("Wallace");
        lastNames.Add("Gray");
        lastNames.Add("Williams");
        // Same exclusive bound, so every index is valid.
        return lastNames[Random.Range(0, lastNames.Count)];
    }

    public static string GenerateRandomPhoto()
    {
        var photos = new List<string>();
        photos.Add("https://photos.example/profile/1.jpg");
        photos.Add("https://photos.example/profile/2.jpg");
        photos.Add("https://photos.example/profile/3.jpg");
        photos.Add("https://photos.example/profile/4.jpg");
        photos.Add("https://photos.example/profile/5.jpg");
        photos.Add("https://photos.example/profile/6.jpg");
        photos.Add("https://photos.example/profile/7.jpg");
        // Same exclusive bound, so every index is valid.
        return photos[Random.Range(0, photos.Count)];
    }

    public static List<FriendInfo> GetRandomFriendInfos()
    {
        // Always four entries: one fixed uid with localized names, then three random ones. The
        // dictionary built from it may hold fewer if uids repeat.
        var friendInfos = new List<FriendInfo>();
        var friendInfo = GetRandomFriendInfo();
        friendInfo.uid = "5f3a9c1e7b2d4068a1c3e5f7092b4d6f8a0c2e41";
        friendInfo.name = "Тестик";
        friendInfo.lastName = "Сэмплов";
        friendInfo.photo = "http://photos.example/u0001/avatar.jpg";
        friendInfos.Add(friendInfo);
        friendInfos.Add(GetRandomFriendInfo());
        friendInfos.Add(GetRandomFriendInfo());
        friendInfos.Add(GetRandomFriendInfo());
        return friendInfos;
    }
}
