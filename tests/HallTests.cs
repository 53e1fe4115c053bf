using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class HallTests : PlayerTest
{
    /// <summary>
    /// Read anew on each use, because a play message reloads the scene and replaces the view, as
    /// the navigation test checks with old.
    /// </summary>
    UniWebView Web => WebManager.instance._webView;

    void OpenHall() => Boot("wait 4", "send CheckVersion IgnoreView_IgnoreUpdate", "send BGLoading StartGame");

    /// <summary>
    /// Each getlastPass appends its pass with a trailing comma for switchUsers. lastPass keeps only
    /// the newest, p2, which integral then sends as the token.
    /// </summary>
    [Fact]
    public void AccountMessagesKeepPassesAndOpenTheirPages()
    {
        OpenHall();
        Run("web uniwebview://getlastPass?lastPass=p1", "web uniwebview://getlastPass?lastPass=p2", "web uniwebview://switchUsers");
        Assert.EndsWith("tsuser/userSwitch?gameId=comexamplescratchhall_Android&pass=p1,p2,", Web.currentUrl);
        Assert.Equal("p2", FightGameData.Instance.MToken.lastPass);
        Run("web uniwebview://integral");
        Assert.Equal("https://exchange.integral.ink/Exchange/ec/extoken.shtml?cid=0&token=p2", Web.currentUrl);
    }

    /// <summary>
    /// Online, checkNetwork stays on the page; offline, it shows nointer.html. Online, gobackGame
    /// loads /single/gobackGame; offline, it loads the local page. play is ignored while isPlayed
    /// is set.
    /// </summary>
    [Fact]
    public void NavigationGoesBackOfflinePageAndPlayReloadsTheScene()
    {
        OpenHall();
        string hall = Web.currentUrl;
        Run("web uniwebview://checkNetwork");
        Assert.Equal(hall, Web.currentUrl);
        Run("web uniwebview://gobackGame");
        Assert.EndsWith("/single/gobackGame", Web.currentUrl);
        Run("net none", "web uniwebview://gobackGame");
        Assert.Equal(WebManager.instance.GetLocalUrl(), Web.currentUrl);
        Run("net wifi", "send BGLoading StartGame", "net none", "web uniwebview://checkNetwork");
        Assert.EndsWith("nointer.html", Web.currentUrl);

        Run("net wifi", "send BGLoading StartGame");
        SDKManager.instance.isPlayed = true;
        Run("web uniwebview://play?type=1&confId=2&iscup=0");
        Assert.Equal("", FightMatchData.type);
        SDKManager.instance.isPlayed = false;
        UniWebView old = Web;
        Run("web uniwebview://play?type=1&confId=2&iscup=0&round=3", "wait 0.1");
        Assert.Equal(("1", "2", "0", "3"), (FightMatchData.type, FightMatchData.confId, FightMatchData.iscup, FightMatchData.round));
        // Scene 1 is loaded twice, at boot and again for play; the old view is destroyed, which
        // makes the Unity object compare false.
        Assert.Equal(2, log.ToString().Split("Scene 1 loaded").Length - 1);
        Assert.False(old);
        // After two reward-video requests, each followed by 0.1 s, an ad has been shown.
        Run("send BGLoading StartGame", "web uniwebview://showRewardVideo", "wait 0.1", "web uniwebview://showRewardVideo", "wait 0.1");
        Assert.Contains("[device] ad shown", log.ToString());
    }

    /// <summary>
    /// Without a loaded ad, showRewardVideo plays nothing and leaves a rewardLoadedAd ending in
    /// &amp;&amp;3. ChangeBtn toggles the page's play-ad script between true and false.
    /// </summary>
    [Fact]
    public void AdMessagesFallBackWithoutAnAdAndPayAfterAShownOne()
    {
        OpenHall();
        Run("web uniwebview://showRewardVideo");
        Assert.False(SDKManager.instance.isPlayingAds);
        Assert.DoesNotContain("adsShadeShow", log.ToString());
        Assert.EndsWith("&&3", SDKArgsEventHandle.Instance.rewardLoadedAd);
        Run("web uniwebview://ChangeBtn", "web uniwebview://showRewardVideo", "wait 0.1");
        Assert.Contains("isEnablePlayAd(true);", log.ToString());
        // The shown ad posts advCallback and returns to /s/index.html with isPlayingAds cleared.
        Assert.Contains("[server] POST /callback/advCallback", log.ToString());
        Assert.EndsWith("/s/index.html", Web.currentUrl);
        Assert.False(SDKManager.instance.isPlayingAds);
        Run("web uniwebview://ChangeBtn");
        Assert.Contains("isEnablePlayAd(false);", log.ToString());

        // A service address is loaded as the page, and noRewardAds ends false.
        Run("web uniwebview://noRewardAfterAds?service=game.example/g1&idex=3");
        Assert.Equal("game.example/g1", Web.currentUrl);
        Assert.False(SDKManager.instance.noRewardAds);
        Run("wait 0.1", "web uniwebview://showRewardVideoWithoutCards?service=&idex=5", "wait 0.1");
        Assert.Contains("adsShadeShow(5);", log.ToString());
        Assert.Contains("[server] POST /callback/playAdvCallback", log.ToString());
        Assert.Contains("balance_open();", log.ToString());
        Run("web uniwebview://showRewardVideoWithoutCards?service=game.example/g2&idex=6");
        Assert.Equal("game.example/g2", Web.currentUrl);
        Run("wait 0.1", "web uniwebview://showRewardVideoWithoutCards?idex=7", "wait 0.1");
        Assert.Contains("adsShadeShow(7);", log.ToString());
        // Only the two calls without a service run balance_open; the g2 call opens its page
        // instead.
        Assert.Equal(2, log.ToString().Split("balance_open();").Length - 1);

        Run("wait 0.1", "web uniwebview://Signingadvertising", "wait 0.1");
        Assert.False(SDKManager.instance.isSignAds);
        // playAdvCallback does not contain callback/advCallback, so a count of 1 means that
        // Signingadvertising posted no advCallback.
        Assert.Equal(1, log.ToString().Split("callback/advCallback").Length - 1);

        // Offline, a reward request opens the offline page.
        Run("net none", "web uniwebview://showRewardVideo");
        Assert.EndsWith("nointer.html", Web.currentUrl);
    }

    /// <summary>
    /// After code 1, sdkMessage reads AD_INIT_FAILED. After code 4, an insert finishes loading
    /// within 0.1 s, and a later 6##error does not stop that loaded insert from being shown.
    /// </summary>
    [Fact]
    public void AdSdkEventsSetStateLoadAdsAndCloseWithAReward()
    {
        OpenHall();
        SDKArgsEventHandle ads = SDKArgsEventHandle.Instance;
        Assert.Equal("AD_INIT_DONE", ads.sdkMessage);
        ads.AdsEventHandler("1");
        Assert.Equal("AD_INIT_FAILED", ads.sdkMessage);
        ads.AdsEventHandler("4");
        AdsManager.Instance.PlayInsert();
        Assert.DoesNotContain("[device] ad shown", log.ToString());
        Run("wait 0.1");
        Assert.Equal("AD_NEXT_AD_LOADED", ads.sdkMessage);
        string loaded = ads.insertLoadedAd;
        ads.AdsEventHandler("6##error");
        AdsManager.Instance.PlayInsert();
        Assert.Contains("[device] ad shown " + loaded + System.Environment.NewLine, log.ToString());

        int paid = 0;
        AdsManager.Instance.videoAction = () => paid++;
        SDKManager.instance.isPlayingAds = true;
        // With isPlayingAds set, code 2 pays once through videoAction and sets doNotCLOSED. The
        // first code 3 only clears doNotCLOSED; the second ends the ad, calls rewardDiamond and
        // hides the shade.
        ads.AdsEventHandler("2");
        Assert.True(ads.doNotCLOSED);
        Assert.Equal(1, paid);
        ads.AdsEventHandler("3");
        Assert.False(ads.doNotCLOSED);
        Assert.True(SDKManager.instance.isPlayingAds);
        Assert.DoesNotContain("rewardDiamond();", log.ToString());
        ads.AdsEventHandler("3");
        Assert.False(SDKManager.instance.isPlayingAds);
        Assert.Contains("rewardDiamond();", log.ToString());
        Assert.Contains("adsShadeHide();", log.ToString());

        Assert.True(ads.CanShow("true"));
        Assert.False(ads.WillShow("no"));
        // Offline, code 2 opens the offline page and does not call videoAction again.
        Run("net none");
        ads.AdsEventHandler("2");
        Assert.EndsWith("nointer.html", Web.currentUrl);
        Assert.Equal(1, paid);
    }

    /// <summary>
    /// ChangeImage uploads the streaming asset bgl.jpg as the avatar. The server keeps it as a
    /// single icon_* file, and that file's name goes into the changeIcon address.
    /// </summary>
    [Fact]
    public void AvatarIsPickedUploadedAndItsPageOpened()
    {
        OpenHall();
        Run("web uniwebview://ChangeImage", "wait 0.1");
        string stored = Directory.GetFiles(Path.Combine(serverData, "files"), "icon_*").Single();
        Assert.Equal(File.ReadAllBytes(Path.Combine(Application.streamingAssetsPath, "bgl.jpg")), File.ReadAllBytes(stored));
        Assert.EndsWith("tsuser/changeIcon?imgStr=" + Path.GetFileName(stored), Web.currentUrl);
    }

    [Fact]
    public void ShareDownloadsThePictureHandsTheShareOnAndStartsApps()
    {
        OpenHall();
        Run("web uniwebview://getShareImg?ShareImg=img.example/share.png", "wait 0.1");
        Assert.Equal(File.ReadAllBytes(Path.Combine(serverData, "files", "share.png")), File.ReadAllBytes(Path.Combine(Application.persistentDataPath, "share.png")));
        Run("web uniwebview://ShareGame?platform=fb&title=Hi&picture=img.example/p.png&url=s.example/x&code=7&ios=i&android=a&appUrl=a.example",
            "web uniwebview://openIOSWeb?url=site.example/page");
        Assert.Contains("[device] share to fb: Hi https://img.example/p.png https://s.example/x?code=7&ios=i&android=a&gameId=comexamplescratchhall_Android https://a.example", log.ToString());
        Assert.Contains("[device] browser opens https://site.example/page", log.ToString());

        // OpenApp starts the app when its package is listed in Device.packages, and the market
        // package otherwise.
        Device.packages = "com.example.store";
        Run("web uniwebview://OpenApp?appPkg=com.example.other&marketPkg=com.example.store");
        Assert.Contains("[device] start com.example.store" + System.Environment.NewLine, log.ToString());
        Device.packages = "com.example.other";
        Run("web uniwebview://OpenApp?appPkg=com.example.other&marketPkg=com.example.store");
        Assert.Contains("[device] start com.example.other" + System.Environment.NewLine, log.ToString());
    }

    /// <summary>
    /// Btn1 saves the typed token, and Btn2 shows the saved one rather than the x typed since. Btn3
    /// reports whether the typed package is installed, Btn4 starts it, and Btn5 empties the label.
    /// </summary>
    [Fact]
    public void TokenTestScreenSavesLoadsChecksOpensAndClears()
    {
        Boot("wait 4", "type Canvas/StartDemo/Input tok", "tap Canvas/StartDemo/Btn1");
        string Label() => Find("Canvas/StartDemo/Label").GetComponent<UnityEngine.UI.Text>().text;
        Assert.Equal("Save Token:tok", Label());
        Run("type Canvas/StartDemo/Input x", "tap Canvas/StartDemo/Btn2");
        Assert.Equal("Token: tok", Label());
        Run("type Canvas/StartDemo/Input ", "tap Canvas/StartDemo/Btn3");
        Assert.Equal("游戏：False", Label());
        Device.packages = "com.example.other";
        Run("type Canvas/StartDemo/Input com.example.other", "tap Canvas/StartDemo/Btn3", "tap Canvas/StartDemo/Btn4");
        Assert.Equal("游戏：True", Label());
        Assert.Contains("[device] start com.example.other" + System.Environment.NewLine, log.ToString());
        Run("tap Canvas/StartDemo/Btn5");
        Assert.Equal("", Label());
    }

    /// <summary>
    /// The app id appears in the init line because setAppID ran before init; OpenAppInFirstTime
    /// tracks one af_purchase event.
    /// </summary>
    [Fact]
    public void AppsFlyerIsInitialisedAndTracksThePurchase()
    {
        Boot("wait 3", "send SDKManager OpenAppInFirstTime");
        Assert.Contains("[appsflyer] init YOUR_APPSFLYER_DEV_KEY for com.example.scratchhall", log.ToString());
        Assert.Contains("[appsflyer] af_purchase af_revenue=1000,af_content_type=category_a,af_content_id=1234567,af_currency=USD", log.ToString());
    }

    /// <summary>
    /// Only log lines starting with 我 are compared, and they must come in exactly this order.
    /// </summary>
    [Fact]
    public void ButtonEventsReachTheirHandlersWithTheSender()
    {
        Boot("wait 3", "tap Canvas/Test/Button", "tap Canvas/Test/Button1");
        Assert.Equal(new[] { "我点击了", "我按下了", "我抬起了了" }, log.ToString().Split('\n').Select(l => l.Trim()).Where(l => l.StartsWith("我")));
    }

    /// <summary>
    /// The stub Text lays out 10-wide quads, so for "ab\ncd" the natural positions are a at 0, b at
    /// 10, the \n quad at index 2, c back at 0 and d at 10. The spacing effect adds 1 to each later
    /// character of a line, putting b and d at 11, and moves each quad whole, so widths stay 10.
    /// </summary>
    [Fact]
    public void TextSpacingMovesEachLaterCharacterOfALine()
    {
        Boot("wait 3");
        UnityEngine.UI.Text cash = Find("Canvas/Main/Cash").GetComponent<UnityEngine.UI.Text>();
        cash.text = "ab\ncd";
        Run("wait 0.02");
        float X(int character) => cash.vertices[character * 4].position.x;
        Assert.Equal(new float[] { 0, 11, 0, 11 }, new[] { X(0), X(1), X(3), X(4) });
        Assert.Equal(10f, cash.vertices[1 * 4 + 1].position.x - cash.vertices[1 * 4].position.x);
    }

    /// <summary>
    /// On the fresh hall, GoBackView returns true and hides the view, its fake frame and isWebShow;
    /// after switchUsers it returns false. Once DestroyWebView has taken effect, GetCurViewUrl
    /// returns the fallback.
    /// </summary>
    [Fact]
    public void WebViewControlHidesShowsGoesBackAndIsDestroyed()
    {
        OpenHall();
        GameObject fakeMid = Find("Canvas/FakeView/FakeMid");
        Assert.Equal(Web.currentUrl, WebManager.instance.GetCurViewUrl("x"));
        Assert.True(WebManager.instance.GoBackView());
        Assert.False(Web.shown || fakeMid.activeSelf || WebManager.instance.isWebShow);
        WebManager.instance.ShowWebView();
        Assert.True(Web.shown);
        Run("web uniwebview://switchUsers");
        Assert.False(WebManager.instance.GoBackView());
        WebManager.instance.DestroyWebView();
        Run("wait 0.02");
        Assert.Equal("x", WebManager.instance.GetCurViewUrl("x"));
        Assert.False(fakeMid.activeSelf);
    }
}
