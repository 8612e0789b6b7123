/*
 * Request for the server's stored save; it posts an empty JSON object to "save/load".
 */
using UnityEngine;
using Boomlagoon.JSON;

class LoadSaveRequest : AbstractRequest
{
    public LoadSaveRequest()
    {
    }
    public override string url { get { return "save/load"; } }

    public override string Serialize()
    {
	    return "{}";
    }

    public static AbstractRequest CreateLoadSaveRequest()
    {
        // Null when nobody is signed in; otherwise WrapRequest adds the login token header.
        if (Auth.currentAuth == null)
        {
            return null;
        }
        var request = new LoadSaveRequest();
        return Server.WrapRequest(request);
    }
}
