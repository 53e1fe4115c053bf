/*
 * Offline notice view with two buttons.
 */
using BH.Core.Base;
using UnityEngine;
using UnityEngine.UI;

public class UI_NoInter : ViewBase<UI_NoInter>
{
    public static bool isOpen;
    public GameObject retryBtn;
    public GameObject quitBtn;
    public Image showWebBg;

    public static bool isWeb = false;

    private void Awake()
    {
        // Retry closes the view only when a connection is available. Quit hides any web view and
        // then closes.
        AddButtonEvent(retryBtn,OnClickRetry);
        AddButtonEvent(quitBtn,OnClickQuit);
    }

    void Start()
    {
    }

    private void OnClickQuit(GameObject btn, object sender)
    {
        if (WebManager.instance != null)
        {
            WebManager.instance.HideWebView();
        }
        Close();
    }

    private void OnClickRetry(GameObject btn, object sender)
    {
        // Without a connection, a retry tap does nothing and the notice stays open.
        if (NetWorkManager.Instance.IsCanConnect())
        {
            Close();
        }
    }
}
