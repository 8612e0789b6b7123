/*
 * Requests a login once per process on Awake. When OnLogin receives the JSON result, it stores
 * nick and uid in static fields, sets initialized, and activates the loader object with its
 * LoaderLogic enabled.
 */
using System.Collections;
using UnityEngine;

#pragma warning disable 0660
#pragma warning disable 0661
internal class XiaomiLoader : MonoBehaviour
#pragma warning restore 0660
#pragma warning restore 0661
{

	private const string SDK_JAVA_CLASS = "com.dalderio.xiaomi.XiaomiAdapter";

    public static string nick = null;
    public static string uid;

    public string appId;
    public string appKey;
    
    public GameObject loader;

    public static bool initialized;

    public void Awake()
    {
        // The static flag makes later instances skip login, and those instances do not activate
        // their own loader.
        if (initialized)
            return;
        CallSdkApi("login", appId, appKey);
    }

    void OnLogin(string data)
    {
        var decoded = (Hashtable)JSON.JsonDecode(data);
        nick = (string)decoded["nick"];
        // uid is read through ToString, so a numeric JSON value works, while nick must decode as a
        // string or the cast throws.
        uid = decoded["uid"].ToString();
        initialized = true;
        loader.SetActive(true);
        loader.GetComponent<LoaderLogic>().enabled = true;
    }

    void OnQuit(string tmp)
    {
        Application.Quit();
    }

    static void CallSdkApi(string apiName, params object [] args)
    {
		Debug.Log("Unity3D " + apiName + " calling...");
    }
}
