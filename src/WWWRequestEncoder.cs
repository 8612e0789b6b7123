using System;
using System.Collections.Generic;
using System.Text;
using Boomlagoon.JSON;
using UnityEngine;

/// <summary>
/// Turns requests into HTTP posts to the lobby server and answers back into objects.
/// The server answers an error with the JSON object {"_t":"Error","error":"<code>"} (whatever the
/// HTTP status); the decoders throw it as ErrorException(code). A request that got no answer
/// throws ErrorException("ConnectionFailed"), any other failed HTTP status without that object
/// ErrorException("HttpError" + status).
/// </summary>
public static class WWWRequestEncoder
{
    /// <summary>
    /// The request is not sent yet: WaitForResponse sends it. Returns null for a null request.
    /// </summary>
    public static WWWRequest EncodeRequestWWWPost(this AbstractRequest request)
    {
        if (request == null)
        {
            return null;
        }
        return EncodeWWWPost(request, request.Serialize());
    }

    /// <summary>
    /// The body is the request's JSON object with the items' objects in its "items" array.
    /// </summary>
    internal static WWWRequest EncodeRequestArrayWWWPost(AbstractRequest request, List<AbstractRequest> items)
    {
        if (request == null)
        {
            return null;
        }
        JsonObject body = JsonObject.Parse(request.Serialize());
        if (body == null)
        {
            body = new JsonObject();
        }
        JSONArray array = new JSONArray();
        if (items != null)
        {
            foreach (var item in items)
            {
                array.Add(JsonObject.Parse(item.Serialize()));
            }
        }
        body.Add("items", array);
        return EncodeWWWPost(request, body.ToString());
    }

    static WWWRequest EncodeWWWPost(AbstractRequest request, string body)
    {
        var www = new HTTP.Request("POST", ServerSetup.LobbyServerAddress + request.url, Encoding.UTF8.GetBytes(body));
        www.AddHeader("Content-Type", "application/json; charset=utf-8");
        if (request.additionalHeaders != null)
        {
            foreach (var header in request.additionalHeaders)
            {
                www.AddHeader(header.Key, header.Value);
            }
        }
        return new WWWRequest(request, www);
    }

    /// <summary>
    /// Throws ErrorException for an error; otherwise the answer's text goes through the decoder.
    /// </summary>
    public static T DecodeResponse<T>(this WWWRequest www, Func<string, T> decoder)
    {
        string error = GetResponseError(www);
        if (error != null)
        {
            throw new ErrorException(error);
        }
        return decoder(www.www.ResponseText());
    }

    /// <summary>
    /// The answer is a JSON array of objects; null when the text is not an array.
    /// </summary>
    public static List<T> DecodeResponseArray<T>(this WWWRequest www, Func<JsonObject, T> decoder)
    {
        string error = GetResponseError(www);
        if (error != null)
        {
            throw new ErrorException(error);
        }
        JSONArray array = JSONArray.Parse(www.www.ResponseText());
        if (array == null)
        {
            return null;
        }
        List<T> result = new List<T>();
        foreach (var item in array)
        {
            result.Add(decoder(item.Obj));
        }
        return result;
    }

    /// <summary>
    /// The error code of an ended request, or null when it was answered without error.
    /// </summary>
    internal static string GetResponseError(WWWRequest www)
    {
        if (www.www.exception != null || www.www.response == null)
        {
            return "ConnectionFailed";
        }
        string text = www.www.ResponseText();
        if (!string.IsNullOrEmpty(text) && text.TrimStart().StartsWith("{"))
        {
            JsonObject answer = JsonObject.Parse(text);
            if (answer != null && answer.GetString("_t") == "Error")
            {
                string error = answer.GetString("error");
                if (string.IsNullOrEmpty(error))
                {
                    Debug.LogWarning("Error answer without code: " + text);
                    error = "Unknown";
                }
                return error;
            }
        }
        if (www.www.response.status >= 400)
        {
            return "HttpError" + www.www.response.status;
        }
        return null;
    }
}
