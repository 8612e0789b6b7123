/*
 * Request for the server's save info; it posts an empty JSON object to "save/info", and
 * OnlineSaves reads the answer as SaveLogInfo.
 */
using UnityEngine;
using Boomlagoon.JSON;

public class SaveInfoRequest : AbstractRequest
{
    public SaveInfoRequest()
    {
    }
    public override string url { get { return "save/info"; } }

    public override string Serialize()
    {
	    return "{}";
    }

    public static AbstractRequest CreateSaveInfoRequest()
    {
        // Without a signed-in player this returns null.
        if (Auth.currentAuth == null) {
            return null;
        }       
        var request = new SaveInfoRequest();      
        return Server.WrapRequest(request);
    }
}	
