using Boomlagoon.JSON;

/// <summary>
/// Signs in with the device's identifier alone; platform names the device's kind, e.g. "ANDROID".
/// </summary>
public class DeviceAuthRequest : AuthRequest
{
    public string platform;

    public DeviceAuthRequest(string deviceId, string platform)
        : base(deviceId, "deviceAuth")
    {
        this.platform = platform;
    }

    public override string Serialize()
    {
        return SerializeJson().ToString();
    }

    /// <summary>
    /// The AuthRequest fields, with this class's tag and the platform.
    /// </summary>
    public new JsonObject SerializeJson()
    {
        JsonObject jsonObject = base.SerializeJson();
        jsonObject["_t"] = (JSONValue)"DeviceAuthRequest";
        jsonObject.Add("platform", (JSONValue)platform);
        return jsonObject;
    }
}
