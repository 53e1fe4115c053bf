/*
 * Wraps a native Android helper object that stores a token and checks for or launches other
 * installed apps by package name. The singleton is created lazily on first access and holds no
 * state. Each method looks up the current activity and builds a fresh helper before calling it.
 * SetToken also keeps a copy in PlayerPrefs under "token", but GetToken reads only from the native
 * side.
 */
using System.Runtime.InteropServices;
using UnityEngine;

public class CookieSDKManager
{

    static CookieSDKManager instance;

    public static CookieSDKManager Instance
    {
        get
        {
            if(instance == null)
            {
                instance = new CookieSDKManager();
            }
            return instance;
        }
    }

    #region iOS Native API

    [DllImport("__Internal")]
    private static extern void _SaveToken(string str);

    [DllImport("__Internal")]
    private static extern string _GetToken();
    #endregion

    

	public void SetToken(string token)
    {
        // PlayerPrefs.SetString alone does not write to disk; Unity saves on a normal quit or on
        // PlayerPrefs.Save.
        PlayerPrefs.SetString("token", token);

        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");

        AndroidJavaObject _mycookie = new AndroidJavaObject("com.android.unitysdk.cookie.MyCookie");
        _mycookie.Call("SetCookie", currentActivity, token);
    }

    public string GetToken()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject _mycookie = new AndroidJavaObject("com.android.unitysdk.cookie.MyCookie");
        return _mycookie.Call<string>("GetCookie", currentActivity);
    }

    public bool IsHasGame(string packageName)
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");

        AndroidJavaObject _mycookie = new AndroidJavaObject("com.android.unitysdk.cookie.MyCookie");
        // isAvilible and, below, startActivityForPackage are invoked as static Java methods
        // through the helper object, with the activity passed first.
        return _mycookie.CallStatic<bool>("isAvilible", currentActivity, packageName);

    }

    public void StartGame(string packageName)
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");

        AndroidJavaObject _mycookie = new AndroidJavaObject("com.android.unitysdk.cookie.MyCookie");
        _mycookie.CallStatic("startActivityForPackage", currentActivity, packageName);
    }
}
