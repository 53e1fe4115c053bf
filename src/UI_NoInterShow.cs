/*
 * Offline notice where the whole view object acts as the retry button.
 */
using UnityEngine;
using UnityEngine.UI;
using BH.Core;
using BH.Core.Base;
using UnityEngine.Networking;

public class UI_NoInterShow : ViewBase<UI_NoInterShow>
{
    private void Awake()
    {
        // The view's own GameObject is the click target.
        AddButtonEvent(gameObject,OnClickRetry);
    }

    private void OnClickQuit(GameObject btn, object sender)
    {
        if (WebManager.instance != null)
        {
            WebManager.instance.HideWebView();
        }
    }

    private void OnClickRetry(GameObject btn, object sender)
    {
        
            // A tap closes the view only if a connection is available; otherwise it stays up.
            if (NetWorkManager.Instance.IsCanConnect())
            {
                Close();
            }
    }
}
