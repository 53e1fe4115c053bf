using System;
using System.Runtime.InteropServices;
using GameInitD;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

/// <summary>
/// SDK工具管理
/// </summary>
public class SDKManager : BH.Core.Base.BaseView
{
    public static SDKManager instance;

    /// <summary>
    /// 是否开始游戏
    /// </summary>
    public bool isPlayed; 

    /// <summary>
    /// 是否可以看到插屏
    /// </summary>
    public bool isSignAds; 

    public bool noRewardAds;
    
    /// <summary>
    /// 是否没有弹出地址窗口
    /// </summary>
    public bool noAdsJumpURL;
    
    /// <summary>
    /// 是否正在播放广告
    /// </summary>
    public bool isPlayingAds;

    /// <summary>
    /// 是否弹出窗口
    /// </summary>
    public bool isPopUPWindows;

    #region iOS原生接口

    [DllImport("__Internal", EntryPoint = "SettingAvaterFormiOS")]
    private static extern void SettingAvaterFormiOS(string strObjectName, string strFuncName, string strFileName);

    [DllImport("__Internal", EntryPoint = "StartAppOnIOS")]
    private static extern void StartAppOnIOS(string itmAppUrl);

    [DllImport("__Internal", EntryPoint = "ShareOnIOS")]
    private static extern void ShareOnIOS(string url, string title, string picture, string appUrl);

    [DllImport("__Internal", EntryPoint = "OpenIOSWebVIew")]
    public static extern void OpenIOSWebVIew(string url);

    #endregion

    #region Unity安卓发送广告相关

    private void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    #endregion

    #region 初始化相关

    private void Start()
    {
        //签名文件
        EncryptModel.Instance.InitPassFun(null, true);
        EncryptModel.Instance.InitPassFun(null, false);
        //请求初始化数据
        RequestInitData();

        isPlayed = true;
        Screen.fullScreen = true;
    }

    
    private Action OnReceiveAction;
    
    public void StartGame()
    {
        Debug.Log("开始游戏！");
        if (!NetWorkManager.Instance.IsCanConnect())
        {
            return;
        }

        Debug.Log("FightGameData.Instance.mGameData.pubKey:"+ FightGameData.Instance.mGameData.pubKey);
        //判断是否拿到了初始化数据 没拿到重新下载
        if (!String.IsNullOrEmpty(FightGameData.Instance.mGameData.pubKey))
        {
            Debug.Log(1);
            Token token = FightGameData.Instance.MToken;
            Debug.Log(1);
            string users = string.Empty;
            string lastPass = string.Empty;
            Debug.Log(1);
            if (token.passList.Count > 0)
            {
                for (int i = 0; i < token.passList.Count; i++)
                {
                    users += token.passList[i] + ",";
                }
            }
            Debug.Log(1);
            lastPass = token.lastPass;
            Debug.Log("跳转主页！");
            //这个打开 自己游戏主页
            instance.OpenWebByGet(String.Format("https://lucky.solnoria.com/tsuser/open?gameId={0}&pass={1}&lastPass={2}&guide={3}", FightGameData.gameId, users, lastPass, 1));
            return;
        }

        instance.RequestInitData(()=>StartGame());
    }

    /// <summary>
    /// 请求初始化数据
    /// </summary>
    public void RequestInitData(Action action = null)
    {
        Debug.Log("请求初始化数据");
        C_UnityWebRequest.Instance.Get(string.Format("https://lucky.solnoria.com/tsuser/getGameInitData?gameId={0}", FightGameData.gameId),
            GetInitData);
        Debug.Log("初始化Get请求完成");
        OnReceiveAction = action;
    }

    private void GetInitData(UnityWebRequest obj)
    {
        Debug.Log("执行初始化数据"+obj);
        string json = obj.downloadHandler.text;
        //啥都没拿到
        if (string.IsNullOrEmpty(json))
        {
            Debug.Log("json数据为空！！！无法初始化数据");
            return;
        }
        
        Debug.LogError("JSON: "+json);
        try
        {
            Debug.Log("初始化数据!");
            FightGameData.Instance.mGameData= JsonUtility.FromJson<GameInitData>(json);
        }
        catch (Exception)
        {
            FightGameData.Instance.mGameData = new GameInitData();
            Debug.LogError("tyr cachet");
            throw;
        }
        //加密方
        EncryptModel.Instance.InitPassFun(FightGameData.Instance.mGameData.encryptKey, true);
        //解密方
        EncryptModel.Instance.InitPassFun(FightGameData.Instance.mGameData.decryptKey, false);
        if (OnReceiveAction !=null)
        {
            OnReceiveAction();
            OnReceiveAction = null;
        }
        
    }
    #endregion

    #region 打开网页工具类

    /// <summary>
    /// 使用get方式加载webview
    /// </summary>
    /// <param name="url"></param>
    public void OpenWebByGet(string url,bool isShow=true)
    {
        if (isShow)
        {
            isPlayed = false;
        }
        WebManager.instance.OpenWebViewByGet(url,onReceivedMessage,isShow);
    }

    /// <summary>
    /// 使用post方式加载webview
    /// </summary>
    /// <param name="url"></param>
    public void OpenWebByPost(string url,string base64Str,bool isShow=true)
    {
        if (isShow)
        {
            isPlayed = false;
        }
        //把传入json数据加密
        if (!String.IsNullOrEmpty(base64Str))
        {
            base64Str = "jsonData="+EncryptModel.RSAEncrypt(base64Str);
        }

        WebManager.instance.OpenWebViewByPost(url,base64Str,onReceivedMessage,isShow);
    }

    /// <summary>
    /// JS交互函数
    /// </summary>
    public void onReceivedMessage(UniWebView webView, UniWebViewMessage message)
    {
        Debug.LogError(message.path);
        Debug.Log(message.rawMessage);
        
        switch (message.path)
        {
            //检测网络
            case "checkNetwork":
                //连接不了网络 就
                if (!NetWorkManager.Instance.IsCanConnect())
                {
                    //加载本地地址
                    instance.OpenWebByGet(WebManager.instance.GetLocalUrl(),true);
                }
                Debug.LogError("checkNetwork 检测网络");
                break;
            //回到游戏
            case "gobackGame":
                if (NetWorkManager.Instance.IsCanConnect())
                {
                    instance.OpenWebByGet("https://lucky.solnoria.com/single/gobackGame",true);
                }
                else
                {
                    OpenWebByGet(WebManager.instance.GetLocalUrl(),true);
                }
                
                break;
            //播放激励广告
            case "Signingadvertising":
                //检查网络是否连接 if为真
                if (!NetWorkManager.Instance.IsCanConnect())
                {
                    OpenWebByGet(WebManager.instance.GetLocalUrl(),true);
                    return;
                }
                if (isSignAds)
                {
                    return;
                }
                isSignAds = true;
                AdsManager.Instance.Play();
                break;
            //刮刮乐
            case "noRewardAfterAds":
                Debug.Log("刮刮乐专属接口 播放激励广告没有奖励");
                //检查网络是否连接 if为假
                if (!NetWorkManager.Instance.IsCanConnect())
                {
                    OpenWebByGet(WebManager.instance.GetLocalUrl(),true);
                    return;
                }
                //播放期间 设置状态 不能点击
                if (noRewardAds)
                {
                    return;
                }
                FightMatchData.urlToJump = message.args["service"];
                FightMatchData.idex = message.args["idex"];
                Debug.Log("urlToJump:"+FightMatchData.urlToJump); 
                noRewardAds = true;
                AdsManager.Instance.Play(() =>
                {
                    //打开对应的游戏
                    //跳转
                    OpenWebByGet(FightMatchData.urlToJump);
                    noRewardAds = false;
                });
                break;
            //点击感叹号 直接播放广告
            case "showRewardVideoWithoutCards":
  
                Debug.Log("刮刮乐专属接口 直接播放广告奖励钻石");
                //检查网络是否连接 if为假
                if (!NetWorkManager.Instance.IsCanConnect())
                {
                    OpenWebByGet(WebManager.instance.GetLocalUrl(),true);
                    return;
                }
                //播放期间 设置状态 不能点击
                Debug.Log("noAdsJumpURL:"+noAdsJumpURL);
                if (noAdsJumpURL)
                {
                    return;
                }
                
                string service;
                message.args.TryGetValue("service", out service);
                Debug.Log("message.args:"+service);
                
                //如果接口字段中没有传参数service为空字段
                if (string.IsNullOrEmpty(service))
                {
                    Debug.Log("参数 service 为空");
                    isPopUPWindows = true;
                }
                else
                {
                    FightMatchData.urlToJump = message.args["service"];
                }

                FightMatchData.idex = message.args["idex"];
                Debug.Log("urlToJump:"+FightMatchData.urlToJump); 
                noAdsJumpURL = true;
                AdsManager.Instance.Play(() =>
                {
                    noAdsJumpURL = false;
                    //上传点击
                    WWWForm form = new WWWForm();
                    form.AddField("lastPass", FightGameData.Instance.MToken.lastPass);
                    form.AddField("time", DateTime.Now.ToString());
                    form.AddField("gameId", FightGameData.gameId);
                    
                    Debug.Log("广告传输:lastPass:***");
                    Debug.Log("广告传输:gameId:"+FightGameData.gameId);
                    
                    C_UnityWebRequest.Instance.Post("https://lucky.solnoria.com/callback/playAdvCallback",form,OpenWebByServer);
                    
                    isPlayingAds = false;
                    
                    Debug.LogError("视屏广告 奖励获取");
                });
                break;
            //展示广告图的即时视频
            case "showRewardVideo":
                //检查网络是否连接 if为假
                if (!NetWorkManager.Instance.IsCanConnect())
                {
                    OpenWebByGet(WebManager.instance.GetLocalUrl(),true);
                    return;
                }
                //播放期间 设置状态 不能点击
                if (isPlayingAds)
                {
                    return;
                }
                PlayRewardVideo(() =>
                {
                    OpenWebByGet("https://lucky.solnoria.com/s/index.html");
                    //上传点击
                    WWWForm form = new WWWForm();
                    form.AddField("lastPass", FightGameData.Instance.MToken.lastPass);
                    form.AddField("time", DateTime.Now.ToString());
                    form.AddField("gameId", FightGameData.gameId);
                    
                    Debug.Log("广告传输:lastPass:***");
                    Debug.Log("广告传输:gameId:"+FightGameData.gameId);
                    C_UnityWebRequest.Instance.Post("https://lucky.solnoria.com/callback/advCallback",form,OpenWebHome);
                    
                    isPlayingAds = false;
                    
                    Debug.LogError("视屏广告 奖励获取");
                });
                break;
            
            //仅仅播放图片使用
            case "ChangeBtn":
                 Debug.Log("调用Change Btn 接口");
            #if UNITY_ANDROID && !UNITY_EDITOR
                            AndroidJavaClass jc = new AndroidJavaClass("com.zenvitia.main.Main");
                            AndroidJavaObject jo = jc.CallStatic<AndroidJavaObject>("getInstance");
                            int isLoaded = jo.Call<int>("isLoaded", SDKArgsEventHandle.Instance.rewardLoadedAd);
                            Debug.Log("接口ChangeBtn isloaded " + isLoaded + "如果是1则调用JS方法");
                            //有资源播放
                            if (isLoaded == 1)
                            {
                                WebManager.instance._webView.EvaluatingJavaScript("isEnablePlayAd(true);");
                            }
                            else
                            {
                                WebManager.instance._webView.EvaluatingJavaScript("isEnablePlayAd(false);");
                            }
            #endif
                break;
            //获取客户的凭证
            case "getlastPass":
                string lastPass = message.args["lastPass"];
                Debug.Log("LLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLL");
                FightGameData.Instance.SetCookie(lastPass);
                break;
                
            //开始对战
            case "play":
                if (isPlayed)
                {
                    return;
                }

                FightMatchData.type = message.args["type"];
                FightMatchData.confId = message.args["confId"];
                FightMatchData.iscup = message.args["iscup"];
                if (message.args.ContainsKey("round"))
                {
                    FightMatchData.round = message.args["round"];
                }

                SceneManager.LoadScene(1);
                isPlayed = true;
                WebManager.instance.DestroyWebView();
                break;
            //打开三方交易所
            case "integral":
                OpenWebByGet(string.Format("https://exchange.integral.ink/Exchange/ec/extoken.shtml?cid={0}&token={1}", 0, FightGameData.Instance.MToken.lastPass));
                break;
            //切换用户登陆
            case "switchUsers":
                Token token = FightGameData.Instance.MToken;
                string users = string.Empty;
                for (int i = 0; i < token.passList.Count; i++)
                {
                    users += token.passList[i] + ",";
                }
                //打开主页登陆页面
                Debug.Log("NetworkPath.SwitchUsers:https://lucky.solnoria.com/tsuser/userSwitch?gameId={0}&pass={1}");
                OpenWebByGet(String.Format("https://lucky.solnoria.com/tsuser/userSwitch?gameId={0}&pass={1}",FightGameData.gameId, users));
                break;
            
            //调用相册
            case "ChangeImage":
                PhotoManager.Instance.SettingAvaterFormMobile(gameObject.name, "Test", "image.png");
                break;
            
            //添加获取分享图片接口
            case "getShareImg":
                string shareImg = "https://" + message.args["ShareImg"];
                Debug.Log("服务器图片下载地址！"+shareImg);
                ShareManager.instance.WriteIntoPic(shareImg);
                break;
            
            //打开系统浏览器
            case "openIOSWeb":
                string IOSURL = "https://" + message.args["url"];
                Debug.Log("开启安卓浏览器：" + IOSURL);
                
                AndroidJavaClass jcs = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject jos = jcs.GetStatic<AndroidJavaObject>("currentActivity");
                AndroidJavaClass jct = new AndroidJavaClass("com.personal.norvatro.open_webview.Main");
                jct.CallStatic("OpenAndroidWebView",jos,IOSURL);
                break;

            //打开分享界面
            case "ShareGame":
                if (ShareManager.instance)
                {
                    ShareData data =new ShareData();
                    data.type = message.args["platform"];
                    data.title = message.args["title"];
                    data.picture = "https://" + message.args["picture"];
                    data.url = "https://" + message.args["url"]+"?code="+message.args["code"]+"&ios="+message.args["ios"]+"&android="+message.args["android"]+"&gameId="+FightGameData.gameId;
                    if (message.args.ContainsKey("appUrl"))
                    {
                        data.appUrl = "https://" + message.args["appUrl"];
                    }
                    ShareManager.instance.ShowShareView(data);
                    Debug.LogError("地址： "+message.rawMessage);
                }
                break;

            //打开应用
            case "OpenApp":
                if (ShareManager.instance)
                {
                    string pkg = message.args["appPkg"];
                    string pkgMarket = message.args["marketPkg"];
                    ShareManager.instance.StartApp(pkg,pkgMarket);
                }
                break;
        }
    }

    private void OpenWebHome(UnityWebRequest obj)
    {
        //跳转游戏大厅主页
        OpenWebByGet("https://lucky.solnoria.com/s/index.html");
        AdsManager.Instance.videoAction = null;
        Debug.Log("获取广告奖励动效！");
    }

    private void OpenWebByServer(UnityWebRequest obj)
    {
        if (isPopUPWindows)
        {
            Debug.Log("Gifts 弹窗");
            WebManager.instance._webView.EvaluatingJavaScript("balance_open();");
            isPopUPWindows = false;
        }
        else
        {
            OpenWebByGet(FightMatchData.urlToJump);
        } 
        AdsManager.Instance.videoAction = null;
        Debug.Log("观看广告奖励宝石！");
    }

    #endregion

    #region 读取相册头像工具
    bool isOpenPhoto=true;
    public void OpenPhoto()
    {
        PhotoManager.Instance.SettingAvaterFormMobile(gameObject.name, "Test", "image.png");
    }
  
  public void SavePhoto(string data)
    {
        isOpenPhoto = true;
        byte[] img = Convert.FromBase64String(data);
        
        Debug.LogError( data);
        WWWForm form = new WWWForm();
        form.AddBinaryData("imgStr",img);
        C_UnityWebRequest.Instance.Post("https://lucky.solnoria.com/tsuser/postIcon",form, OnPhotoRequest);
    }
    private void OnAvaterCallBack(string strResult)
    {
      
        if (strResult.Equals(ENUM_AVATAR_RESULT.eResult_Success.ToString()))
        {
            StartCoroutine(LoadTexture("image.png"));
        }
        else if (strResult.Equals(ENUM_AVATAR_RESULT.eResult_Cancel.ToString()))
        {
          
            return;
        }
        else if (strResult.Equals(ENUM_AVATAR_RESULT.eResult_Failed.ToString()))
        {
         
        }
    }
    private System.Collections.IEnumerator LoadTexture(string name)
    {
    string path = "file://" + Application.persistentDataPath + "/" + name;
        using (WWW www = new WWW(path))
        {
            yield return www;
            if (www.error == null)
            {
          
                if (www.isDone)
                {
                    isOpenPhoto = true;
                    byte[] img = www.bytes;
                    WWWForm form = new WWWForm();
                    form.AddBinaryData("imgStr",img);
                    C_UnityWebRequest.Instance.Post("https://lucky.solnoria.com/tsuser/postIcon",form,OnPhotoRequest);
                }
            }
        }
    }

    private void OnPhotoRequest(UnityWebRequest obj)
    {
        Debug.LogError(obj.downloadHandler.text);
        OpenWebByGet(String.Format("https://lucky.solnoria.com/tsuser/changeIcon?imgStr={0}",obj.downloadHandler.text));
    }

    #endregion

    #region 打开其它游戏

    /// <summary>
    /// 检测游戏是否存在
    /// </summary>
    /// <param name="package"></param>
    /// <returns></returns>
    public bool CheckGameHad(string package)
    {
        return CookieSDKManager.Instance.IsHasGame(package);
    }

    /// <summary>
    /// 通过包名打开应用
    /// </summary>
    /// <param name="package"></param>
    void OpenGameByPackage(string package)
    {
        CookieSDKManager.Instance.StartGame(package);
    }

    #endregion

    #region 视频广告相关

    public void PlayRewardVideo(Action rewardAction)
    {
        isPlayingAds = true;
        AdsManager.Instance.Play(rewardAction);
    }

    public void RewardVideoOver()
    {
        
    }
    
    #endregion
}
