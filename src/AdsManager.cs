/*
 * Bridges the game to a native Android ad plugin through JNI. On Start it initialises the plugin
 * with the placement id and app id; Play and PlayInsert then show a rewarded or interstitial ad
 * when one is loaded. The ad handles they check and show come from SDKArgsEventHandle.Instance.
 * Play stores the caller's callback in videoAction or videoActionNoReward, chosen by
 * SDKManager.instance.noRewardAds. When no ad is ready, Play clears SDKManager's ad flags and asks
 * the plugin to load another.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using System;
/// <summary>
/// 广告插屏
/// </summary>
public class AdsManager : MonoBehaviour
{

    /// <summary>
    /// Set in Awake to the most recently woken instance, so it stays null until an AdsManager has
    /// woken.
    /// </summary>
    public static AdsManager Instance;


    /// <summary>
    /// Callback stored by Play when SDKManager.instance.noRewardAds is false; when the flag is true
    /// it goes to videoActionNoReward instead. Each Play that shows an ad overwrites the matching
    /// field.
    /// </summary>
    public Action videoAction;
    public Action videoActionNoReward;

    /// <summary>
    /// 我的广告ID
    /// </summary>
    public string cid = "YOUR_AD_PLACEMENT_ID";//新申请广告位id appid
    /// <summary>
    /// cid and appId are both passed to the plugin's unityInit, and cid is also sent with every
    /// showLoadedAd and loadNextAd call.
    /// </summary>
    public string appId = "YOUR_APP_ID";

    #region iOS Native API
    [DllImport("__Internal")]
    private static extern void getInstance(string userId, string cid);

    [DllImport("__Internal")]
    private static extern void adShow(int type, string userId);    // type 0 横幅 1插屏 2激励视频
                                                                   #endregion

    private void Awake()
    {
        Instance = this;
    }


    void Start()
    {
        InitAdSDK();
    }

    private void InitAdSDK()
    {
        DateTime nowTime = System.DateTime.Now.ToLocalTime();//获取当前本地日期时间

        Debug.Log("游戏开始时间：" + nowTime.ToString("yyy-MM-dd HH:mm:ss"));
        Debug.Log("init");
        // Gets the current Android activity from UnityPlayer, which unityInit takes as its first
        // argument.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");

        AndroidJavaClass mainClass = new AndroidJavaClass("com.lali.main.Main");
        // The plugin object comes from a static getInstance, and each method here fetches it again
        // instead of caching it.
        AndroidJavaObject _mainObj = mainClass.CallStatic<AndroidJavaObject>("getInstance");
        _mainObj.Call("unityInit", currentActivity, cid, appId, string.Empty, "1.0");
    }

    public void Play(Action action = null)
    {
        Debug.Log("Show Reward Ads");
        AndroidJavaClass mainClass = new AndroidJavaClass("com.lali.main.Main");
        AndroidJavaObject _mainObj = mainClass.CallStatic<AndroidJavaObject>("getInstance");


        Debug.Log("loaded:" + SDKArgsEventHandle.Instance.rewardLoadedAd);
        Debug.Log("判断缓冲接口");
        // isLoaded returns an int, and only 1 counts as ready; any other value takes the fallback
        // branch.
        int isloaded = _mainObj.Call<int>("isLoaded", SDKArgsEventHandle.Instance.rewardLoadedAd);
        Debug.Log("isloaded " + isloaded);
        if (isloaded == 1)
        {

            // Calls adsShadeShow in the web view with FightMatchData.idex just before asking the
            // plugin to show the ad.
            WebManager.instance._webView.EvaluatingJavaScript("adsShadeShow(" + FightMatchData.idex + ");");
            _mainObj.Call("showLoadedAd", cid, SDKArgsEventHandle.Instance.rewardLoadedAd);///////展示广告 广告位id 类型

            // This flag decides which field receives the callback; a null action still overwrites
            // that field.
            if (SDKManager.instance.noRewardAds)
            {
                videoActionNoReward = action;
            }
            else
            {
                videoAction = action;
            }
        }
        else
        {
            Debug.Log("广告加载失败 直接跳转网页");
            // With no ad ready, the page at FightMatchData.urlToJump is opened if either
            // noRewardAds or noAdsJumpURL is set; both branches make the same call.
            if (SDKManager.instance.noRewardAds)
            {
                SDKManager.instance.OpenWebByGet(FightMatchData.urlToJump, true);
            }
            else if (SDKManager.instance.noAdsJumpURL)
            {
                SDKManager.instance.OpenWebByGet(FightMatchData.urlToJump, true);
            }

            // Clears all four SDKManager ad flags so the next Play starts fresh; the callback is
            // not stored on this path.
            SDKManager.instance.isPlayingAds = false;
            SDKManager.instance.noRewardAds = false;
            SDKManager.instance.noAdsJumpURL = false;
            SDKManager.instance.isSignAds = false;


            // Requests a new ad of type 3 so that a later Play may find one loaded.
            LoadNextAd(3);

        }
    }


    public void PlayInsert()
    {
        Debug.Log("Show Insert Ads");
        AndroidJavaClass mainClass = new AndroidJavaClass("com.lali.main.Main");
        AndroidJavaObject _mainObj = mainClass.CallStatic<AndroidJavaObject>("getInstance");
        Debug.Log("insert:" + SDKArgsEventHandle.Instance.insertLoadedAd);
        int isloaded = _mainObj.Call<int>("isLoaded", SDKArgsEventHandle.Instance.insertLoadedAd);
        Debug.Log("isloaded " + isloaded);
        if (isloaded == 1)
        {
            _mainObj.Call("showLoadedAd", cid, SDKArgsEventHandle.Instance.insertLoadedAd);///////展示广告 广告位id 类型

        }
        else
        {
            Debug.Log("广告加载失败 直接提交比分");
            // Requests type 1 after a miss, where Play requests type 3.
            Instance.LoadNextAd(1);
        }
    }

    /// <summary>
    /// Builds a fresh plugin handle and passes cid with the given type unchanged.
    /// </summary>
    public void LoadNextAd(int type)
    {
        AndroidJavaClass mainClass = new AndroidJavaClass("com.lali.main.Main");
        AndroidJavaObject _mainObj = mainClass.CallStatic<AndroidJavaObject>("getInstance");
        _mainObj.Call("loadNextAd", cid, type);
    }

}
