/// <summary>
/// Server endpoints for the live build. Most are built by appending a path to webServerUrl, but
/// EnterWebUrl and Integral are full literals, so changing webServerUrl does not move them. Entries
/// with {0}-style slots are string.Format templates filled in order, such as gameId and then pass.
/// The other entries are used as they stand.
/// </summary>
public  class NetworkPath
{
    public const string webServerUrl = "https://app.example/"; //上线地址
    public const string LocalPage = webServerUrl + "s/index.html";
    public const string GetInfoDataUrl  = webServerUrl + "tsuser/getGameInitData?gameId={0}";
    public const string EnterWebUrl = "https://app.example/tsuser/open?gameId={0}&pass={1}&lastPass={2}&guide={3}";
    public const string PostMatchScore = webServerUrl + "single/submit";           //向服务器发送比赛的数据
    public const string PostChampionshipsScore = webServerUrl + "cupGame/cupSubmit";    //向服务器发送 争霸赛 比赛的数据
    public const string GoToHome = webServerUrl + "tspage/home";                         //跳转回 首页的地址
    public const string SwitchUsers = webServerUrl + "tsuser/userSwitch?gameId={0}&pass={1}";                    //切换用户
    public const string UpImage = webServerUrl + "tsuser/changeIcon?imgStr={0}";         //图片上传的地址
    public const string PostIcon = webServerUrl + "tsuser/postIcon";         //图片上传的地址 (https)
    public const string AdReward = webServerUrl + "callback/advCallback";         //广告回调地址
    public const string PlayAdvCallBack = webServerUrl + "callback/playAdvCallback";         //广告回调地址  (第三方的广告回调)
    public const string Integral =  "https://points-exchange.example/Exchange/ec/extoken.shtml?cid={0}&token={1}";  //交换游戏点数的 网页
    public const string LocalError = webServerUrl + "single/gobackGame";
}
