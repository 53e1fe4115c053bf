using System.IO;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// 分享和打开其它应用
/// </summary>
public class ShareManager : MonoBehaviour
{
    public static ShareManager instance;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// 下载分享图片到persistentDataPath
    /// </summary>
    public void WriteIntoPic(string url)
    {
        C_UnityWebRequest.Instance.Get(url, (UnityWebRequest uwr) =>
        {
            if (uwr.isNetworkError || uwr.isHttpError)
            {
                Debug.Log("分享图片下载失败：" + uwr.error);
                return;
            }
            string path = Application.persistentDataPath + "/" + Path.GetFileName(new System.Uri(url).AbsolutePath);
            File.WriteAllBytes(path, uwr.downloadHandler.data);
            Debug.Log("分享图片已保存：" + path);
        });
    }

    /// <summary>
    /// 调起系统分享
    /// </summary>
    public void ShowShareView(ShareData data)
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaClass share = new AndroidJavaClass("com.android.unitysdk.share.Share");
        share.CallStatic("share", currentActivity, data.type, data.title, data.picture, data.url, data.appUrl);
    }

    /// <summary>
    /// 已安装就打开应用，否则打开应用商店
    /// </summary>
    public void StartApp(string pkg, string marketPkg)
    {
        if (CookieSDKManager.Instance.IsHasGame(pkg))
        {
            CookieSDKManager.Instance.StartGame(pkg);
        }
        else
        {
            CookieSDKManager.Instance.StartGame(marketPkg);
        }
    }
}
