/*
 * Boots the Player against the test server and checks several startup steps: loading into Main
 * with the RSA key and pass functions taken from the init data, the hall page built from recorded
 * passes, forced, optional or skipped updates, the cached fake-view image, and the loading
 * animation timing. "wait 4" lets loading finish before the assertions run.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using GameInitD;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartupTests : PlayerTest
{
    /// <summary>
    /// Sends the ignore action to the optional-update view, so the view is closed before later
    /// steps.
    /// </summary>
    const string Ignore = "send CheckVersion IgnoreView_IgnoreUpdate";

    [Fact]
    public void StartUpLoadsMainAndSetsThePassFunctionsFromTheInitData()
    {
        Boot("wait 4");
        Assert.Contains("[screen] Loading：100%", log.ToString());
        Assert.NotNull(Find("Canvas/Main"));
        Assert.Contains("<RSAKeyValue>", FightGameData.Instance.mGameData.pubKey);
        // These are the same pass functions as in the helper test: 5 encrypts to 22 and decrypts
        // back to 5.
        Assert.Equal(22, EncryptModel.Instance.GetEncryptInt(5));
        Assert.Equal(5, EncryptModel.Instance.GetDecryptInt(22));
    }

    [Fact]
    public void TheHallOpensWithThePassListAndFetchesInitDataFirstWhenItHasNone()
    {
        Boot("wait 4", Ignore, "send BGLoading StartGame");
        UniWebView web = WebManager.instance._webView;
        // No passes have been recorded yet, so both pass fields are empty and guide is 1.
        Assert.EndsWith("gameId=comexamplescratchhall_Android&pass=&lastPass=&guide=1", web.currentUrl);
        Assert.True(web.shown);
        Assert.True(Find("Canvas/FakeView/FakeMid").activeSelf);
        // Each new pass goes in front with a trailing comma and a repeat is not added again, so
        // p1, p2, p1 gives p2,p1, while lastPass holds the latest, p1.
        Run("web uniwebview://getlastPass?lastPass=p1", "web uniwebview://getlastPass?lastPass=p2", "web uniwebview://getlastPass?lastPass=p1", "send BGLoading StartGame");
        Assert.EndsWith("&pass=p2,p1,&lastPass=p1&guide=1", web.currentUrl);

        // Clearing the init data makes the SDK start fetch it again before building the same hall
        // URL.
        FightGameData.Instance.mGameData = new GameInitData();
        Run("send SDKManager StartGame");
        Assert.Contains("<RSAKeyValue>", FightGameData.Instance.mGameData.pubKey);
        Assert.EndsWith("&pass=p2,p1,&lastPass=p1&guide=1", web.currentUrl);
        Assert.StartsWith("https://lucky.", web.currentUrl);

        // Offline, starting the game keeps the loaded URL.
        Run("net none", "send BGLoading StartGame");
        Assert.StartsWith("https://lucky.", web.currentUrl);
    }

    [Fact]
    public void VersionCheckForcesOffersOrSkipsTheUpdate()
    {
        SetVersion("2.0", 1);
        Boot("wait 4");
        Assert.True(Find("Canvas/CheckVersion/UpdateNow").activeSelf);
        Assert.False(Find("Canvas/CheckVersion/IgnoreView").activeSelf);
        // A forced update pauses the game with a time scale of 0.
        Assert.Equal(0, Time.timeScale);
        Run("send CheckVersion UpdateNow_Update");
        Assert.Contains("[device] update com.example.scratchhall from https://store.example/apps/scratchhall", log.ToString());

        SetVersion("1.5", 0);
        Boot("wait 4");
        Assert.True(Find("Canvas/CheckVersion/IgnoreView").activeSelf);
        Assert.False(Find("Canvas/CheckVersion/UpdateNow").activeSelf);
        Run(Ignore);
        Assert.Null(GameObject.Find("CheckVersion"));
        Assert.Equal(1, Time.timeScale);

        SetVersion("1.0", 0);
        Boot("wait 4");
        // A server version of 1.0, matching the app version restored below, shows no update view.
        Assert.Null(GameObject.Find("CheckVersion"));
        Assert.Equal(1, Time.timeScale);

        SetVersion("2.0", 1);
        // Offline, even a forced update is skipped.
        Boot("net none", "wait 4");
        Assert.Null(GameObject.Find("CheckVersion"));
        Assert.Equal(1, Time.timeScale);

        SetVersion("1.10", 0);
        Application.version = "1.9";
        // 1.10 counts as newer than 1.9, so versions compare by number per part rather than as
        // text.
        Boot("wait 4");
        Application.version = "1.0";
        Assert.True(Find("Canvas/CheckVersion/IgnoreView").activeSelf);

        // A failed request or init data without a version lets the player in, as offline.
        string server = Environment.GetEnvironmentVariable("UNITY_SERVER");
        // Port 1 on loopback makes the init request fail.
        Environment.SetEnvironmentVariable("UNITY_SERVER", "http://127.0.0.1:1");
        Boot("wait 4");
        Environment.SetEnvironmentVariable("UNITY_SERVER", server);
        Assert.Null(GameObject.Find("CheckVersion"));
        Assert.Equal(1, Time.timeScale);
        string init = Path.Combine(serverData, "initdata.json");
        // This empties reserve2 in the served init data.
        File.WriteAllText(init, Regex.Replace(File.ReadAllText(init), "\"reserve2\": \".*\",", "\"reserve2\": \"\","));
        Boot("wait 4");
        Assert.Null(GameObject.Find("CheckVersion"));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void FakeViewCachesTheBundledImageThenLoadsAndRefreshesTheCache()
    {
        string cached = Path.Combine(Application.persistentDataPath, "FakeViewPictures", "bgl.jpg");
        byte[] server = File.ReadAllBytes(Path.Combine(serverData, "files", "bg_l.jpg"));
        // The first boot writes the bundled image to the cache, then replaces the cache and the
        // shown sprite with the server image.
        Boot("wait 4");
        Assert.Contains("将本地伪装页面写入路径", log.ToString());
        Assert.Equal(server, File.ReadAllBytes(cached));
        Assert.Equal(server, Find("Canvas/FakeView").GetComponent<Image>().sprite.texture.EncodeToJPG());

        byte[] bundled = File.ReadAllBytes(Path.Combine(Application.streamingAssetsPath, "bgl.jpg"));
        File.WriteAllBytes(Path.Combine(serverData, "files", "bg_l.jpg"), bundled);
        // A later boot finds the cache, logs the second-entry message and refreshes the cache from
        // the server.
        Boot("wait 4");
        Assert.Contains("第二次进入游戏", log.ToString());
        Assert.Equal(bundled, File.ReadAllBytes(cached));
        File.Delete(Path.Combine(serverData, "files", "bg_l.jpg"));
        // With the server image gone, the cached copy is kept and shown.
        Boot("wait 4");
        Assert.Equal(bundled, File.ReadAllBytes(cached));
        Assert.Equal(bundled, Find("Canvas/FakeView").GetComponent<Image>().sprite.texture.EncodeToJPG());
        string data = Application.persistentDataPath;
        // A new data folder acts as a first install and gets the bundled image.
        Application.persistentDataPath = Path.Combine(data, "first");
        Boot("wait 4");
        Application.persistentDataPath = data;
        Assert.Equal(bundled, File.ReadAllBytes(Path.Combine(data, "first", "FakeViewPictures", "bgl.jpg")));

        // Before the game starts, the middle tap loads nothing; after the switch-users callback,
        // the tap loads the user-switch page, which makes two loads in all.
        Run(Ignore, "tap Canvas/FakeView/FakeMid");
        Assert.DoesNotContain("[webview] load", log.ToString());
        Run("send BGLoading StartGame", "web uniwebview://switchUsers", "tap Canvas/FakeView/FakeMid");
        Assert.Contains("tsuser/userSwitch", WebManager.instance._webView.currentUrl);
        Assert.Equal(2, log.ToString().Split("[webview] load https://lucky.solnoria.com/tsuser/userSwitch").Length - 1);
        // Hiding the web view hides the middle area too.
        WebManager.instance.HideWebView();
        Assert.False(Find("Canvas/FakeView/FakeMid").activeSelf);
    }

    [Fact]
    public void LoadingAnimationsWaitForTimeAndHideOffScreen()
    {
        Boot("wait 4");
        Animator animator = Find("Canvas/BGLoading").GetComponent<Animator>();
        Assert.Null(animator.trigger);
        // The loading trigger fires between 0.9 and 1.1 seconds after the ignore command.
        Run(Ignore, "wait 0.9");
        Assert.Null(animator.trigger);
        Run("wait 0.2");
        Assert.Equal("loading", animator.trigger);
        // DestorySelf moves the loading view to (1000, 1000), off screen.
        Run("send BGLoading DestorySelf");
        Assert.Equal((1000f, 1000f), (animator.transform.position.x, animator.transform.position.y));
    }
}
