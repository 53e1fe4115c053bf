/*
 * Unity view that publishes itself in the static instance field during Awake. From Start on, a
 * click on fakeMid asks SDKManager to reopen the web home page. ShowHideFakeView toggles fakeMid.
 */
using UnityEngine;
using UnityEngine.UI;
using BH.Core.Base;

public class FakeViewManager : BaseView
{
    public static FakeViewManager instance;

    public Image fakeShow;
    public GameObject fakeMid;

    string curUrl;
    string lastUrl;
    int lastIdx = -1;

    // Use this for initialization
    void Awake()
    {
        instance = this;
        curUrl = NetworkPath.GoToHome;
    }

    void Start()
    {
        AddButtonEvent(fakeMid.gameObject, OnClickResetWeb, null);
    }

    /// <summary>
    /// 点击重置web界面
    /// </summary>
    /// <param name="btn"></param>
    /// <param name="sender"></param>
    void OnClickResetWeb(GameObject btn, System.Object sender)
    {
        // Unity's bool test is false when the manager is missing or destroyed, so the click then
        // does nothing.
        if (SDKManager.instance)
        {
            SDKManager.instance.OpenWebByGet(WebManager.instance.GetCurViewUrl(NetworkPath.GoToHome), true);
        }
    }

    public void ShowHideFakeView(bool isShow)
    {
        if (fakeMid.activeSelf != isShow)
        {
            fakeMid.SetActive(isShow);
        }
    }
}
