/*
 * Endpoints for the staging server, parallel to NetworkPath but with every URL written out in
 * full, so the host appears in each constant and changing it means editing every one. Constants
 * with {0}-style slots are string.Format templates. Unlike NetworkPath's version, GetInfoDataUrl
 * here has no gameId slot, and there is no PlayAdvCallBack entry.
 */
using UnityEngine;

public class WebUrl  {
     private  const string webServerUrl = "http://staging.example/";
    public const string GetInfoDataUrl  = "http://staging.example/user/getGameInitData"; 
    public const string EnterWebUrl = "http://staging.example/user/open?gameId={0}&pass={1}&lastPass={2}&guide={3}";
    public const string PostMatchScore = "http://staging.example/single/submit";           //向服务器发送比赛的数据
    public const string PostChampionshipsScore = "http://staging.example/cupGame/cupSubmit";    //向服务器发送 争霸赛 比赛的数据
    public const string GoToHome = "http://staging.example/page/home";                         //跳转回 首页的地址
    public const string SwitchUsers = "http://staging.example/user/userSwitch?gameId={0}&pass={1}";                    //切换用户
    public const string UpImage = "http://staging.example/user/changeIcon?imgStr={0}";         //图片上传的地址
    public const string PostIcon = "http://staging.example/user/postIcon";         //图片上传的地址
    public const string AdReward = "http://staging.example/callback/advCallback";         //广告回调地址
    public const string Integral =  "https://points-exchange.example/Exchange/ec/extoken.shtml?cid={0}&token={1}";  //交换游戏点数的 网页
    public const string LocalError = "http://staging.example/single/gobackGame";
}
