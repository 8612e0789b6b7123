/*
 * Keeps the client-side friend list and the local player's own profile in static state shared
 * across the game. StartFriendsRequest fetches the server list and UpdateFriends reconciles the
 * uid-keyed cache with it, then raises OnFriendsReceived. GetMyInfo builds the player's own
 * FriendInfo lazily and fills gaps in it from a PlayerInfoResponse, which can arrive later through
 * RequestMyPlayerInfoResponse and SetPlayerInfoResponse. Gift, invite and share-related calls go
 * to the server or the payment service, with gift sending also restarting the local gift timer.
 */
using System.Collections.Generic;
using UnityEngine;

internal static class Friends
{
    /// <summary>
    /// The local player's own entry. GetMyInfo builds it only while it is null, and
    /// CreateSyncMyInfoRequest replaces it outright.
    /// </summary>
    internal static FriendInfo myFriendInfo;
    /// <summary>
    /// Written only by the SetPlayerInfo overloads and never merged into myFriendInfo, unlike
    /// myPlayerInfoResponse.
    /// </summary>
    private static PlayerInfoResponse myPlayerInfo;
    /// <summary>
    /// Last response stored by SetPlayerInfoResponse; its photo, nick and rating fill empty fields
    /// of myFriendInfo.
    /// </summary>
    internal static PlayerInfoResponse myPlayerInfoResponse;

    /// <summary>
    /// Starts at 2; GiveGiftRequest overwrites it with the TimeMillis value for now plus the gift
    /// interval.
    /// </summary>
    internal static long giftAfter = 2;

    /// <summary>
    /// Set by GetFriendInfoResponse on the first non-null decoded response and never reset in this
    /// class.
    /// </summary>
    internal static bool gotAtLeastOneFriendInfo = false;

    /// <summary>
    /// Friend cache keyed by uid; UpdateFriends is the path that fills and prunes it from server
    /// data.
    /// </summary>
    private static DictionaryFixed<string, FriendInfo> ourFriends = new DictionaryFixed<string, FriendInfo>();

    /// <summary>
    /// Reconciles in two passes: cached uids missing from the server list are dropped, then unknown
    /// server uids are added. Example: cache {a, b}, server [b, c] leaves {b, c}, with b's cached
    /// object kept. A null list empties the cache. The callback fires in every case.
    /// </summary>
    public static void UpdateFriends(List<FriendInfo> friends)
    {
        if (ourFriends == null)
        {
            ourFriends = new DictionaryFixed<string, FriendInfo>();
        }

        // Removals are gathered first so the cache is not changed while it is being enumerated.
        var removeThisFriend = new List<FriendInfo>();
        foreach (var fInfo in ourFriends)
        {
            var exists = false;
            if (friends != null)
            {
                // Linear scan per cached friend, so the cost grows with cache size times list
                // size.
                foreach (var serverFriendInfo in friends)
                {
                    if (serverFriendInfo.uid == fInfo.Key)
                    {
                        exists = true;
                        break;
                    }
                }
            }
            if (!exists)
            {
                removeThisFriend.Add(fInfo.Value);
            }
        }

        foreach (var fInfo in removeThisFriend)
        {
            Debug.LogWarning("Removing friend:" + fInfo.name);
            ourFriends.Remove(fInfo.uid);
        }

        if (friends != null)
        {
            Debug.LogWarning("Adding new friends:" + friends.Count);
            foreach (var serverFriendInfo in friends)
            {
                // Known uids are skipped, so a cached friend keeps its old object even if the
                // server sends newer data, and a uid repeated in the list is added once.
                if (!FriendExists(serverFriendInfo.uid))
                {
                    ourFriends.Add(serverFriendInfo.uid, serverFriendInfo);
                }
            }
        }
        else
        {
            Debug.LogWarning("No new friends found, NRE");
        }
        if (IntegrationCallbacks.OnFriendsReceived != null)
        {
            IntegrationCallbacks.OnFriendsReceived();
        }
    }

    /// <summary>
    /// Replaces myFriendInfo with a fresh entry carrying only name, photo and the client uid;
    /// gender, age and lang go into the request alone. The wrapped request is returned, not sent,
    /// so the caller must send it.
    /// </summary>
    public static AbstractRequest CreateSyncMyInfoRequest(string name, string photo, string gender, int age, string lang)
    {
        myFriendInfo = new FriendInfo();
        myFriendInfo.name = name;
        myFriendInfo.photo = photo;
        myFriendInfo.uid = Auth.GetClientUid();

        var syncMyInfoRequest = new SyncMyInfoRequest(name, photo, gender, age, lang);
        return Server.WrapRequest(syncMyInfoRequest);
    }

    public static void GetFriendInfoResponse(FriendInfo friend, System.Action<FriendInfoResponse> responseCallback)
    {
        // The response is decoded inside the callback. On an ErrorException it is logged and
        // responseCallback is not called; otherwise the callback gets the result even when it is
        // null.
        Server.SendPostRequest(GetFriendInfoRequest.GetGetFriendInfoRequest(friend.uid, The.paymentService.GetPartnerName()), (request) =>
        {
            try
            {
                var friendInfoResponse = WWWRequestEncoder.DecodeResponse<FriendInfoResponse>(request, FriendInfoResponse.Deserialize);
                if (friendInfoResponse != null)
                {
                    gotAtLeastOneFriendInfo = true;
                }

                responseCallback(friendInfoResponse);
            }
            catch (ErrorException e)
            {
                Debug.LogError("Failed to receive friend info: " + friend + " error:" + e);
            }
        });
    }

    public static int GetFriendsCount()
    {
        if (ourFriends == null)
        {
            return 0;
        }
        return ourFriends.Count;
    }

    /// <summary>
    /// With no payment service, nothing is built and the current myFriendInfo, possibly null, is
    /// returned after logging. Otherwise the entry is built once, from the cached friend with the
    /// client uid if one exists, else from the service's client name. Scores are refreshed on every
    /// call.
    /// </summary>
    public static FriendInfo GetMyInfo()
    {
        if (The.paymentService != null)
        {
            if (myFriendInfo == null)
            {
                var servertUid = Auth.GetClientUid();
                if (FriendExists(servertUid))
                {
                    myFriendInfo = GetFriendInfo(servertUid);
                }
                else
                {
                    myFriendInfo = new FriendInfo();
                    myFriendInfo.name = The.paymentService.GetClientName();
                    myFriendInfo.photo = string.Empty;
                    myFriendInfo.uid = servertUid;
                }

                // Called before friendInfoResponse is touched, as FillMyScores and the conversion
                // also do.
                myFriendInfo.CheckFriendInfoResponse();

                // Without a stored player response the request goes out and the merge happens
                // later, when SetPlayerInfoResponse stores the result.
                if (myPlayerInfoResponse == null)
                {
                    RequestMyPlayerInfoResponse();
                }
                else
                {
                    ConvertPlayerInfoResponseToFriendInfoResponce(myFriendInfo, myPlayerInfoResponse);
                }
            }

            // Only an exactly empty name is replaced; a null name passes through unchanged.
            if (myFriendInfo.name == string.Empty)
            {
                myFriendInfo.name = "Player";
            }

            FillMyScores();
        }

        if (myFriendInfo == null)
        {
            Debug.LogError("Returning null my friend info!");
            Debug.LogError("The.paymentService: " + The.paymentService);
        }

        return myFriendInfo;
    }

    /// <summary>
    /// Overwrites the campaigns with the current level scores from ProgressLogic; myFriendInfo must
    /// already be non-null.
    /// </summary>
    public static void FillMyScores()
    {
        myFriendInfo.CheckFriendInfoResponse();
        myFriendInfo.friendInfoResponse.campaigns = ProgressLogic.GetAllLevelScores();
    }

    /// <summary>
    /// Fills only gaps: photo and name when null or empty, and rating when 0. Example: name "" with
    /// nick "X" becomes "X"; rating 0 with response rating 1500 becomes 1500, while rating 30 stays
    /// 30. A null friendInfo makes a blank myFriendInfo and fills that instead.
    /// </summary>
    private static void ConvertPlayerInfoResponseToFriendInfoResponce(FriendInfo friendInfo, PlayerInfoResponse playerInfoResponse)
    {
        if (playerInfoResponse != null)
        {
            if (friendInfo == null)
            {
                myFriendInfo = new FriendInfo();
                myFriendInfo.name = string.Empty;
                myFriendInfo.photo = string.Empty;
                myFriendInfo.uid = string.Empty;
                friendInfo = myFriendInfo;
                Debug.LogError("Got empty friend info object, while converting player responce!");
            }

            if (string.IsNullOrEmpty(friendInfo.photo))
            {
                friendInfo.photo = playerInfoResponse.photo;
            }

            if (string.IsNullOrEmpty(friendInfo.name))
            {
                friendInfo.name = playerInfoResponse.nick;
            }

            friendInfo.CheckFriendInfoResponse();
            if (friendInfo.friendInfoResponse.rating == 0)
            {
                friendInfo.friendInfoResponse.rating = (int)playerInfoResponse.rating;
            }
        }
    }

    /// <summary>
    /// Returns null for an unknown uid and for a null or empty one.
    /// </summary>
    public static FriendInfo GetFriendInfo(string friendUid)
    {
        if (FriendExists(friendUid))
        {
            return ourFriends[friendUid];
        }
        return null;
    }

    public static bool FriendExists(string friendUid)
    {
        // A null or empty uid is logged and reported as absent rather than used as a key.
        if (string.IsNullOrEmpty(friendUid))
        {
            Debug.LogError("checking for null friend uid existence");
            return false;
        }
        if (ourFriends != null && ourFriends.ContainsKey(friendUid))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Only wraps the request; StartFriendsRequest is what sends it.
    /// </summary>
    static AbstractRequest GetGetFriendsRequest()
    {
        var getFriendsRequest = new GetFriendsRequest();
        return Server.WrapRequest(getFriendsRequest);
    }

    /// <summary>
    /// Each decoded friend is logged, then the whole list, possibly null, goes to UpdateFriends.
    /// Decode exceptions are rethrown out of the callback.
    /// </summary>
    public static void StartFriendsRequest()
    {
        Server.SendPostRequest(GetGetFriendsRequest(), (request) =>
        {
            try
            {
                var getFriendsResponse = WWWRequestEncoder.DecodeResponse<GetFriendsResponse>(request, GetFriendsResponse.Deserialize);
                if (getFriendsResponse.friends != null)
                {
                    foreach (var friendInfo in getFriendsResponse.friends)
                    {
                        Debug.Log("Friend:" + friendInfo);
                    }
                }
                UpdateFriends(getFriendsResponse.friends);
            }
            catch (System.Exception)
            {
                throw;
            }
        });
    }

    public static void InviteFriends()
    {
        The.paymentService.InviteFriends();
    }

    public static bool IsFriendsSupported()
    {
        // The fakeFriends flag forces support on before the payment service is even checked.
        if (GlobalSetup.fakeFriends)
        {
            return true;
        }
        if (The.paymentService == null)
        {
            return false;
        }
        return The.paymentService.IsFriendsSupported();
    }

    public static List<FriendInfo> GetFriends()
    {
        if (ourFriends == null)
        {
            return new List<FriendInfo>();
        }
        // Returns a new list, so changes to it do not touch the cache.
        return new List<FriendInfo> (ourFriends.Values);
    }

    /// <summary>
    /// The server response is ignored. For GiftType.GIFT the local timer restarts right away,
    /// whatever the server replies. Example: GiftsInterval 3600 gives a new DateTimeTimer(3600) and
    /// giftAfter = TimeMillis(UtcNow + 3600 seconds).
    /// </summary>
    public static void GiveGiftRequest(List<FriendInfo> friends, GiftType giftType, string data = "")
    {
        Server.SendPostRequest(GiftRequest.GetGiftRequest(friends, giftType, string.Empty, data), (request) =>
        {

        });
        
        Debug.Log("AFTER GIFT SENT: " + RubySetup.GiftsInterval);
        if (Auth.loginData != null)
        {
            if (giftType == GiftType.GIFT)
            {
                Auth.loginData.giftTimer = new DateTimeTimer(RubySetup.GiftsInterval);
                giftAfter = Notifications.TimeMillis(System.DateTime.UtcNow.AddSeconds(RubySetup.GiftsInterval));
            }
        }
        else
        {
            Debug.LogError("Auth.loginData is null!");
        }
    }

    /// <summary>
    /// Sends an ACCEPT gift request for the given id; the response is ignored.
    /// </summary>
    public static void AcceptGiftRequest(List<FriendInfo> friends, string id)
    {
        Debug.Log("Accepting gift request with id: " + id);
        Server.SendPostRequest(GiftRequest.GetGiftRequest(friends, GiftType.ACCEPT, id), (request) =>
        {

        });
    }

    /// <summary>
    /// Sends a REJECT gift request for the given id; the response is ignored.
    /// </summary>
    public static void RejectGiftRequest(List<FriendInfo> friends, string id)
    {
        Debug.Log("Rejecting gift request with id: " + id);
        Server.SendPostRequest(GiftRequest.GetGiftRequest(friends, GiftType.REJECT, id), (request) =>
        {
        });
    }

    /// <summary>
    /// Appends to currentGifts rather than replacing it, then shows the gifts-and-bonuses popup.
    /// </summary>
    internal static void AddGifts(List<GiftResponse> gifts)
    {
        currentGifts.AddRange(gifts);
        Integration.ShowGiftsAndBonusesPopup();
    }

    /// <summary>
    /// Shared list of received gifts; only AddGifts adds to it here.
    /// </summary>
    public static List<GiftResponse> currentGifts = new List<GiftResponse>();

    /// <summary>
    /// An empty nick becomes "Player" before storing. Storing merges the response into
    /// myFriendInfo, and responseCallback runs only after that.
    /// </summary>
    public static void RequestMyPlayerInfoResponse(System.Action<PlayerInfoResponse> responseCallback = null)
    {
        Server.SendPostRequest(PlayerInfoRequest.GetPlayerInfoRequest(), (www) =>
        {
            var playerInfoResponse = WWWRequestEncoder.DecodeResponse<PlayerInfoResponse>(www, PlayerInfoResponse.Deserialize);
            if (string.IsNullOrEmpty(playerInfoResponse.nick))
            {
                playerInfoResponse.nick = "Player";
            }
            SetPlayerInfoResponse(playerInfoResponse);
            if (responseCallback != null)
            {
                responseCallback(playerInfoResponse);
            }
        });
    }

    public static void SetPlayerInfoResponse(PlayerInfoResponse response)
    {
        // Compares references, so passing the same object again skips the merge. If myFriendInfo
        // is still null, the merge creates a blank one.
        if (myPlayerInfoResponse != response)
        {
            myPlayerInfoResponse = response;
            ConvertPlayerInfoResponseToFriendInfoResponce(myFriendInfo, myPlayerInfoResponse);
        }
    }



    /// <summary>
    /// Same request as RequestMyPlayerInfoResponse, but an empty nick gets a generated name and the
    /// result goes only to myPlayerInfo, with no merge into myFriendInfo.
    /// </summary>
    public static void RequestPlayerInfo(System.Action<PlayerInfoResponse> responseCallback = null)
    {
        Server.SendPostRequest(PlayerInfoRequest.GetPlayerInfoRequest(), (www) =>
        {
            var playerInfoResponse = WWWRequestEncoder.DecodeResponse<PlayerInfoResponse>(www, PlayerInfoResponse.Deserialize);
            Debug.Log("Got RequestPlayerInfo");
            Debug.Log(playerInfoResponse);
            if (string.IsNullOrEmpty(playerInfoResponse.nick))
            {
                playerInfoResponse.nick = SdUtils.GenerateMyName();
            }
            SetPlayerInfo(playerInfoResponse);
            if (responseCallback != null)
            {
                responseCallback(playerInfoResponse);
            }
        });
    }

    public static void SetPlayerInfo(PlayerInfoResponse response)
    {
        if (myPlayerInfo != response)
        {
            myPlayerInfo = response;
        }
    }

    /// <summary>
    /// An existing object has its nick changed in place; otherwise a new response holding only the
    /// nick is stored.
    /// </summary>
    public static void SetPlayerInfo(PrefsString playerName)
    {
        if (myPlayerInfo != null)
        {
            myPlayerInfo.nick = playerName;
            SetPlayerInfo(myPlayerInfo);
        }
        else
        {
            SetPlayerInfo(new PlayerInfoResponse()
            {
                nick = playerName
            });
        }
    }
}
