using System;
using System.Collections;
using System.Collections.Generic;
using Boomlagoon.JSON;
using UnityEngine;

/// <summary>
/// Base for server requests; url is the endpoint path and Serialize gives the JSON body.
/// </summary>
public abstract class AbstractRequest 
{
    internal List<KeyValuePair<string, string>> additionalHeaders;
    /// <summary>
    /// Headers are kept in order and duplicates are allowed.
    /// </summary>
    public void AddHeader(string key, string value) {
        if (additionalHeaders == null) {
            additionalHeaders = new List<KeyValuePair<string, string>>();
        }
        additionalHeaders.Add(new KeyValuePair<string, string>(key, value));
    }

    public override string ToString()
    {
        var headersBuilder = new System.Text.StringBuilder(64);
        if (additionalHeaders != null) {
            foreach (var item in additionalHeaders)
            {
                headersBuilder.Append(item.Key + ":" + item.Value);
            }
        }
        return string.Format("Request: {0}, headers {1} url: {2}", base.ToString(), headersBuilder, url);
    }

    public abstract string url { get; }	
    public virtual string Serialize() { return "{}"; }
}

public abstract class RequestDecoder<T> {
    public abstract string Serialize();
}

public class PingRequest : AbstractRequest
{
    public PingRequest()
    {
    }

    public override string url { get { return "ping"; } }

    public override string Serialize()
    {
        return "{}";
    }

    public static PingRequest GetPingRequest()
    {
        return Server.WrapRequest(new PingRequest()) as PingRequest;
    }

}

/// <summary>
/// Link to the lobby server. The component lives on the persistent integration object and runs
/// every request as a coroutine there; the static members are the entry points the game calls.
/// </summary>
public class Server : MonoBehaviour
{
    internal static Server instance;

    public static void SetInstance(Server component)
    {
        instance = component;
    }

    /// <summary>
    /// Adds the login token header when the player is signed in; the same request is returned.
    /// </summary>
    public static AbstractRequest WrapRequest(AbstractRequest request)
    {
        if (request != null && Auth.currentAuth != null)
        {
            Auth.currentAuth.WrapRequest(request);
        }
        return request;
    }

    /// <summary>
    /// The callback is called once the request has ended, also when it failed to reach the server,
    /// so the decoder can report the failure (see WWWRequestEncoder.DecodeResponse).
    /// </summary>
    public static void SendPostRequest(AbstractRequest request, Action<WWWRequest> callback)
    {
        if (instance == null)
        {
            Debug.LogError("Server instance is not set, request dropped: " + request);
            return;
        }
        instance.StartCoroutine(instance.SendPostRequestCoroutine(request, callback));
    }

    /// <summary>
    /// Same as SendPostRequest; the caller reads the answer as bytes (www.ResponseBytes()).
    /// </summary>
    public static void SendPostRequestBytes(AbstractRequest request, Action<WWWRequest> callback)
    {
        SendPostRequest(request, callback);
    }

    /// <summary>
    /// Posts the request's JSON with the items under "items". onSuccess gets a good answer;
    /// onError gets a request that did not reach the server or was answered with an error.
    /// </summary>
    public static void SendPostRequestArray(AbstractRequest request, List<AbstractRequest> items, Action<WWWRequest> onSuccess, Action<WWWRequest> onError)
    {
        if (instance == null)
        {
            Debug.LogError("Server instance is not set, request dropped: " + request);
            return;
        }
        instance.StartCoroutine(instance.SendPostRequestArrayCoroutine(request, items, onSuccess, onError));
    }

    /// <summary>
    /// Reports a finished level and its score, so friends see the player's place on the map.
    /// Nothing is sent before the player is signed in.
    /// </summary>
    public static void UpdateLastLevel(int levelIndex, Campaign campaign, bool completed, int scores)
    {
        if (Auth.currentAuth == null)
        {
            return;
        }
        var request = WrapRequest(new UpdateLastLevelRequest(levelIndex, campaign, completed, scores));
        SendPostRequest(request, (www) =>
        {
            try
            {
                www.DecodeResponse<string>((text) => { return text; });
            }
            catch (ErrorException e)
            {
                Debug.LogWarning("UpdateLastLevel failed: " + e);
            }
        });
    }

    public IEnumerator SendPostRequestCoroutine(AbstractRequest request, Action<WWWRequest> callback)
    {
        WWWRequest www = WWWRequestEncoder.EncodeRequestWWWPost(request);
        if (www == null)
        {
            Debug.LogError("Trying to send a null request");
            yield break;
        }
        yield return StartCoroutine(www.www.WaitForResponse());
        if (www.www.exception != null)
        {
            Debug.Log("Error while processing request:" + www.www.exception + " request:" + www.www.InfoString(true));
        }
        CallBack(callback, www);
    }

    IEnumerator SendPostRequestArrayCoroutine(AbstractRequest request, List<AbstractRequest> items, Action<WWWRequest> onSuccess, Action<WWWRequest> onError)
    {
        WWWRequest www = WWWRequestEncoder.EncodeRequestArrayWWWPost(request, items);
        if (www == null)
        {
            Debug.LogError("Trying to send a null request");
            yield break;
        }
        yield return StartCoroutine(www.www.WaitForResponse());
        string error = WWWRequestEncoder.GetResponseError(www);
        if (error != null)
        {
            Debug.Log("Error " + error + " while processing request:" + www.www.InfoString(true));
            CallBack(onError, www);
        }
        else
        {
            CallBack(onSuccess, www);
        }
    }

    /// <summary>
    /// A throwing callback is logged, as Unity logs an exception that ends a coroutine.
    /// </summary>
    static void CallBack(Action<WWWRequest> callback, WWWRequest www)
    {
        if (callback == null)
        {
            return;
        }
        try
        {
            callback(www);
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }
    }
}

public class UpdateLastLevelRequest : AbstractRequest
{
    public int levelIndex;
    public Campaign campaign;
    public bool completed;
    public int scores;

    public UpdateLastLevelRequest() { }

    public UpdateLastLevelRequest(int levelIndex, Campaign campaign, bool completed, int scores)
    {
        this.levelIndex = levelIndex;
        this.campaign = campaign;
        this.completed = completed;
        this.scores = scores;
    }

    public override string url { get { return "integration/updateLastLevel"; } }

    public override string Serialize()
    {
        return SerializeJson().ToString();
    }

    public JsonObject SerializeJson()
    {
        return new JsonObject()
        {
            { "_t", (JSONValue)"UpdateLastLevelRequest" },
            { "levelIndex", (JSONValue)((long)levelIndex) },
            { "campaign", (JSONValue)Utils.EncodeNonAsciiCharacters(campaign.ToString()) },
            { "completed", (JSONValue)completed },
            { "scores", (JSONValue)((long)scores) },
        };
    }
}
