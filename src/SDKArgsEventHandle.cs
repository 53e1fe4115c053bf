/*
 * Handles status strings passed in from native ad code, on a GameObject that is kept across scene
 * loads. AdsEventHandler accepts either a bare code or "code##payload" and records sdkMessage.
 * Depending on the code, it asks AdsManager to load an ad or run a reward action, and SDKManager
 * and WebManager to reopen or update the web page. CanShow and WillShow store the native yes/no
 * replies in public flags that other code can poll.
 */
using UnityEngine;
using System.Text.RegularExpressions;
public class SDKArgsEventHandle : MonoBehaviour {
    /// <summary>
    /// 这个类是用来处理原生返回的状态码的类
    /// </summary>
    public static SDKArgsEventHandle Instance;
    /// <summary>
    /// Name of the last handled event code. Codes outside 0 to 6 leave it unchanged.
    /// </summary>
    public string sdkMessage = string.Empty;

    private int eventCode = 0;

    /// <summary>
    /// Set when an ad finishes while online, so that the close event which follows is swallowed
    /// once instead of being handled as an early close.
    /// </summary>
    public bool doNotCLOSED = false;

    /// <summary>
    /// Whole code-6 payload of the last loaded ad of type 3; insertLoadedAd holds the same for type
    /// 1.
    /// </summary>
    public string rewardLoadedAd = null;

    public  string insertLoadedAd = null;

    public bool canShow = false;

    public bool willShow = false;

    public bool completed = false;

    // Use this for initialization
    void Awake () {
        Instance = this;
        DontDestroyOnLoad(this.gameObject);
    }

    public void AdsEventHandler(string eventStr)
    {
        if (eventStr.Contains("##"))
        {
            //code##reward_id##ads_status
            string[] strArr = Regex.Split(eventStr, "##");
            Debug.Log("str[0]:" + strArr[0]);
            Debug.Log("str[1]:" + strArr[1]);
            // int.Parse throws FormatException when the code part is not a number.
            eventCode = int.Parse(strArr[0]);
            if (eventCode == 6)
            {
                if ("error".Equals(strArr[1]))
                {
                    Debug.Log("load ad error");
                }
                else
                {
                    Debug.Log("sss[1]--->" + strArr[1]);
                    // The payload has the form "id&&type", and reading str1[1] throws if there is
                    // no "&&". Example: "6##abc&&3" stores "abc&&3" in rewardLoadedAd.
                    string[] str1 = Regex.Split(strArr[1],"&&");
                    Debug.Log("str1[0]:" + str1[0]);
                    Debug.Log("str1[1]:" + str1[1]);
                    int adtype = int.Parse(str1[1]);
                    Debug.Log("当前请求广告类型："+ adtype);
                    if (adtype == 1) {
                        insertLoadedAd = strArr[1];
                        Debug.Log("insertLoadedAd:" + insertLoadedAd);
                    }
                    if (adtype == 3)
                    {
                        rewardLoadedAd = strArr[1];
                        Debug.Log("rewardLoadedAd: " + rewardLoadedAd);
                    }
                }
                
            }
        }
        else
        {
            // In the bare form, the whole string is the code.
            eventCode = int.Parse(eventStr);
        }
        switch (eventCode)
        {
            case 0:
                sdkMessage = "AD_INIT_DONE";
                System.DateTime nowtime0 = System.DateTime.Now.ToLocalTime();
                Debug.Log("初始化成功! Time:" + nowtime0.ToString("yyy-MM-dd HH:mm:ss"));
                break;
            case 1:
                sdkMessage = "AD_INIT_FAILED";
                Debug.Log("初始化失败!");
                break;
            case 2:
                sdkMessage = "AD_FINISHED";
                Debug.Log ("AD_FINISHED");
                // When offline, the local page is opened instead and the ad is marked as no longer
                // playing.
                if (!NetWorkManager.Instance.IsCanConnect()) {
                    SDKManager.instance.OpenWebByGet (WebManager.instance.GetLocalUrl (), true);
                    SDKManager.instance.isPlayingAds = false;
                } else {
                    // Online, the next ad is preloaded and doNotCLOSED is armed. The reward action
                    // runs unless isSignAds is set, in which case that flag is only reset;
                    // noRewardAds selects videoActionNoReward.
                    AdsManager.Instance.LoadNextAd(1);
                    doNotCLOSED = true;
                    if (SDKManager.instance.isSignAds == false) {
                        if (SDKManager.instance.noRewardAds) {
                            AdsManager.Instance.videoActionNoReward ();
                        } else {
                            AdsManager.Instance.videoAction ();
                        }
                    } else {
                        SDKManager.instance.isSignAds = false;
                    }
                    Debug.Log ("sdkMessage：" + sdkMessage + " 收到回调事件");
                }
                break;
            case 3:
                sdkMessage = "AD_CLOSED";
                Debug.Log ("AD_CLOSED");
                if (!NetWorkManager.Instance.IsCanConnect ()) {
                    SDKManager.instance.OpenWebByGet (WebManager.instance.GetLocalUrl (), true);
                    SDKManager.instance.isPlayingAds = false;
                    doNotCLOSED = false;
                } else {
                    // A close that follows a finish only disarms the flag and returns, skipping
                    // the early-close handling below.
                    if (doNotCLOSED == true) {

                        doNotCLOSED = false;
                        return;
                    }
                    Debug.Log ("sdkMessage：" + sdkMessage + " 广告中途被关闭");
                    // A close with no finish before it: reload an ad, clear the play flags, and
                    // tell the page through its JavaScript functions.
                    AdsManager.Instance.LoadNextAd(1);

                    SDKManager.instance.isPlayingAds = false;
                    SDKManager.instance.noRewardAds = false;
                    WebManager.instance._webView.EvaluatingJavaScript ("rewardDiamond();");
                    WebManager.instance._webView.EvaluatingJavaScript ("adsShadeHide();");
                }
                break;
            case 4:
                sdkMessage = "AD_ONE_THIRD_REWORD_LOADED";
                Debug.Log("从服务器第一次获取激励广告数值");
                System.DateTime nowtime4 = System.DateTime.Now.ToLocalTime();
                Debug.Log("从服务器第一次获取激励广告Time: " + nowtime4.ToString("yyy-MM-dd HH:mm:ss"));
                // Codes 4 and 5 differ only in their message; each one logs and preloads the next
                // ad.
                AdsManager.Instance.LoadNextAd(1);
                break;
            case 5:
                sdkMessage = "AD_ONE_THIRD_INTERS_LOADED";
                Debug.Log("从服务器第一次获取插屏广告数值");
                System.DateTime nowtime5 = System.DateTime.Now.ToLocalTime();
                Debug.Log("从服务器第一次获取插屏广告Time: " + nowtime5.ToString("yyy-MM-dd HH:mm:ss"));
                AdsManager.Instance.LoadNextAd(1);
                break;
            case 6:
                // The payload of code 6 was already stored above, so this case only sets the
                // message.
                sdkMessage = "AD_NEXT_AD_LOADED";
                Debug.Log("从服务器获取广告号");
                break;

        }
    }
    public bool CanShow(string canshow)
    {
        // Only the exact lowercase string "true" counts; anything else, null included, is stored
        // and returned as false.
        if (canshow == "true")
        {

            return canShow = true;
        }
        Debug.Log("广告未加载完毕");
        Debug.Log("canshow:" + canshow);
        return canShow = false;
    }

    public bool WillShow(string willshow)
    {
        // Uses the same rule as CanShow and stores the result in willShow.
        if (willshow == "true")
        {

            return willShow = true;
        }
        Debug.Log("广告播放失败");
        return willShow = false;
    }

    public void HasCompleted(string completed)
    {

    }

}
