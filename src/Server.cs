using System.Collections.Generic;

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
