using System.Net.Mime;

/// <summary>
/// These strings match message.path values sent from the web view, such as "play" and
/// "getlastPass".
/// </summary>
public class UniWebMsgPath
{
    /// <summary>
    /// 关闭游戏退出WebView
    /// </summary>
    public static string CS_Close = "close";

    /// <summary>
    /// 直接进入游戏
    /// </summary>
    public static string CS_Play = "play";
    /// <summary>
    /// 提交花钱记录
    /// </summary>
    public static string CS_Submit = "submit";
    /// <summary>
    /// 点击获取凭证
    /// </summary>
    public static string CS_GetLastPass = "getlastPass";
}
