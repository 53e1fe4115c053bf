/*
 * Test screen that wires five buttons to CookieSDKManager. The input field's text is saved as a
 * token, or used as a package name to check or launch, and results appear in showLabel.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartDemo : MonoBehaviour {

    public Button btn1, btn2, btn3, btn4,btn5;

    public Text showLabel;

    public InputField input;

    /// <summary>
    /// Listeners are added once, in Start; each button must be assigned in the inspector, or this
    /// line throws a NullReferenceException.
    /// </summary>
    private void Start()
    {
        btn1.onClick.AddListener(OnClickSaveData);
        btn2.onClick.AddListener(OnClickLoadData);
        btn3.onClick.AddListener(OnClickCheckHad);
        btn4.onClick.AddListener(OnClickOpenGame);
        btn5.onClick.AddListener(OnClickClearTxt);
    }

    private void OnClickSaveData()
    {
        CookieSDKManager.Instance.SetToken(input.text);
        showLabel.text = "Save Token:" + input.text;
    }

    private void OnClickLoadData()
    {
        showLabel.text = "Token: " + CookieSDKManager.Instance.GetToken();
    }

    /// <summary>
    /// 判断游戏是否安装
    /// </summary>
    private void OnClickCheckHad()
    {
        showLabel.text = "游戏："+ CookieSDKManager.Instance.IsHasGame(input.text);
    }

    /// <summary>
    /// 打开游戏
    /// </summary>
    private void OnClickOpenGame()
    {
        CookieSDKManager.Instance.StartGame(input.text);
    }

    private void OnClickClearTxt()
    {
        showLabel.text = string.Empty;
    }
}
