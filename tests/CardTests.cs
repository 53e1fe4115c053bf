/*
 * Plays scratch cards and the web request helper through the player harness, then checks the
 * screen, the game state and the disk. Each card's outcome is fixed by seeding Random with Draw
 * just before the card is sent. The card is then scratched with touch strokes, and the test waits
 * past the delay before the award dialog, whose buttons pay into the ruby or cash balance. The
 * request test queues all its calls first and then runs the host for 0.04 s, so every callback has
 * fired before the checks.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Xunit;

public class CardTests : PlayerTest
{
    /// <summary>
    /// A touch path of three 600-wide horizontal passes joined by 200-high vertical moves, from
    /// (100,100) to (700,500); it scratches enough of a card to reveal it, unlike the 50-wide touch
    /// in the first test.
    /// </summary>
    const string Stroke = "touch 100 100 700 100 700 300 100 300 100 500 700 500";
    GameController Game => GameController.instance;

    /// <summary>
    /// Sprite names of the six symbol slots under the open card's Info/content, in child order.
    /// </summary>
    string[] Slots(string card) =>
        Enumerable.Range(0, 6).Select(i => Find("Canvas/" + card + "(Clone)/Info/content").transform.GetChild(i).GetComponent<Image>().sprite.name).ToArray();

    /// <summary>Seeds Random so that the next card's draw is a win or a loss.</summary>
    static void Draw(bool win) =>
        Random.InitState(Enumerable.Range(0, 10000).First(s => { Random.InitState(s); return Random.Range(0, 100) == 99 == win; }));

    /// <summary>
    /// A loss on LuckShear: a short scratch pays nothing, and a full stroke shows 2500 rubies that
    /// Close banks. A second card pays only after its second AD tap, and the balance survives a
    /// fresh Boot.
    /// </summary>
    [Fact]
    public void ScratchingOpensTheAwardAndTheBalanceIsPaidAndSaved()
    {
        Boot("wait 4", "send CheckVersion IgnoreView_IgnoreUpdate", "send BGLoading StartGame");
        // Draw re-seeds for each s from 0 to 9999 and keeps the first s whose first
        // Random.Range(0, 100) roll is 99 for a win, or anything else for a loss; the test reads
        // as (roll == 99) == win. Draw then seeds with that s again so the card replays the roll.
        // First throws if no seed fits.
        Draw(false);
        Run("send Cards LuckShear");
        Assert.Equal("maozi", Find("Canvas/LuckShearCards(Clone)/Info/tips/cap").GetComponent<Image>().sprite.name);
        Assert.True(Slots("LuckShearCards").Count(s => s == "6") <= 2);
        // A 50-pixel touch already disables Back but scratches too little to open an award within
        // 3 s.
        Run("touch 100 100 150 100", "wait 3");
        Assert.Null(Find("Canvas/AwardRuby(Clone)"));
        Assert.False(Find("Canvas/LuckShearCards(Clone)/Back").GetComponent<Button>().enabled);
        // The award appears between 1.9 and 2.1 s after the stroke: the mask is hidden at 1.9 s,
        // and the dialog appears only 0.2 s later.
        Run(Stroke, "wait 1.9");
        Assert.False(Find("Canvas/LuckShearCards(Clone)/CardMask").activeSelf);
        Assert.Null(Find("Canvas/AwardRuby(Clone)"));
        Run("wait 0.2");
        Assert.Equal("2500", Find("Canvas/AwardRuby(Clone)/Info/Title/RubyCount").GetComponent<Text>().text);
        Run("tap Canvas/AwardRuby(Clone)/Info/Title/Close");
        Assert.Equal(("2500", 0, CardsType.None), (Game.rubyText.text, Game.waitingForIncreaseRuby, Game.currentCard));
        Assert.Null(Find("Canvas/LuckShearCards(Clone)"));
        // Children of Cards after one card; the second card must leave the same count, so nothing
        // is left behind there.
        int brushes = Find("Cards").transform.childCount;

        Draw(false);
        Run("send Cards LuckStreak", Stroke, "wait 2.1", "tap Canvas/AwardRuby(Clone)/Info/Title/AD");
        Assert.Equal(brushes, Find("Cards").transform.childCount);
        // The first AD tap pays nothing yet; the second, after 0.1 s, raises 2500 to 4500 and
        // closes the dialog.
        Assert.Equal("2500", Game.rubyText.text);
        Run("tap Canvas/AwardRuby(Clone)/Info/Title/AD", "wait 0.1");
        Assert.Equal("4500", Game.rubyText.text);
        Assert.Null(Find("Canvas/AwardRuby(Clone)"));

        Boot("wait 4");
        Assert.Equal("4500", Game.rubyText.text);
    }

    /// <summary>
    /// Back closes an unscratched EasyMoney card with no payment, zeroes the scratched area and
    /// disables the draw mask, so a later stroke opens no award.
    /// </summary>
    [Fact]
    public void BackPaysNothingAndClearsTheCard()
    {
        Boot("wait 4", "send CheckVersion IgnoreView_IgnoreUpdate", "send Cards EasyMoney");
        Assert.Equal("huzi", Find("Canvas/EasyMoney(Clone)/Info/tips/cap").GetComponent<Image>().sprite.name);
        Run("tap Canvas/EasyMoney(Clone)/Back");
        Assert.Null(Find("Canvas/EasyMoney(Clone)"));
        Assert.Equal(("0", 0f, false), (Game.rubyText.text, DrawMask.instance.areaOfMouseDraw, Game.drawMask.enabled));
        Run(Stroke, "wait 3");
        Assert.Null(Find("Canvas/AwardRuby(Clone)"));
    }

    /// <summary>
    /// A seeded win on LuckStreak shows three 1 symbols. After scratching, it shows a cash award of
    /// 1, which Continue adds to cashText and saves under the Cash preference.
    /// </summary>
    [Fact]
    public void ARareWinShowsThreeWinSymbolsAndContinuePaysCash()
    {
        Boot("wait 4", "send CheckVersion IgnoreView_IgnoreUpdate");
        Draw(true);
        Run("send Cards LuckStreak");
        Assert.Equal(3, Slots("LuckyStreak").Count(s => s == "1"));
        Assert.Equal("hudiejie", Find("Canvas/LuckyStreak(Clone)/Info/tips/cap").GetComponent<Image>().sprite.name);
        Run(Stroke, "wait 2.1");
        Assert.Equal("1", Find("Canvas/AwardCash(Clone)/Info/Title/GoldCount").GetComponent<Text>().text);
        Run("tap Canvas/AwardCash(Clone)/Info/Title/Continue");
        Assert.Equal(("1", 0f), (Game.cashText.text, Game.waitingForIncreaseCash));
        Assert.Equal(1f, PlayerPrefs.GetFloat("Cash"));
        Assert.Null(Find("Canvas/AwardCash(Clone)"));
    }

    /// <summary>
    /// With 5 and 2 the labels read 3 draws; with 2 and 2 they read 20 points.
    /// </summary>
    [Fact]
    public void TurnCardLabelsShowDrawsLeftOrPoints()
    {
        Boot("wait 3");
        TurnCardManager.instance.TurnCard(5, 2);
        Assert.Equal(("3", "draws"), (TurnCardManager.instance.subValue.text, TurnCardManager.instance.subType.text));
        TurnCardManager.instance.TurnCard(2, 2);
        Assert.Equal(("20", "points"), (TurnCardManager.instance.subValue.text, TurnCardManager.instance.subType.text));
    }

    /// <summary>
    /// Every helper call answers through its callback: text for successes, and a null texture, a
    /// null clip or false for failures. missing and noClip start non-null and put starts null, so
    /// each assertion proves that its callback ran.
    /// </summary>
    [Fact]
    public void WebRequestHelperAnswersEachRequestOrNullAndFalseOnErrors()
    {
        C_UnityWebRequest web = C_UnityWebRequest.Instance;
        byte[] image = File.ReadAllBytes(Path.Combine(serverData, "files", "bg_l.jpg"));
        string text = null, form = null, multipart = null, file = null;
        Texture2D texture = null, missing = new Texture2D(0, 0);
        AssetBundle bundle = null;
        AudioClip clip = null, noClip = new AudioClip();
        bool? put = null;
        web.Get("https://app.example/tsuser/getGameInitData?gameId=g", r => text = r.downloadHandler.text);
        web.Post("https://app.example/callback/advCallback", "a=1", r => form = r.downloadHandler.text);
        var wwwForm = new WWWForm();
        wwwForm.AddField("gameId", "g");
        web.Post("https://app.example/callback/playAdvCallback", wwwForm, r => Assert.Equal("ok", r.downloadHandler.text));
        web.Post("https://app.example/tsuser/postIcon", new System.Collections.Generic.List<IMultipartFormSection> { new MultipartFormDataSection("imgStr", "img") },
            r => multipart = r.downloadHandler.text);
        string saved = Path.Combine(Application.persistentDataPath, "bg.jpg"), notFound = Path.Combine(Application.persistentDataPath, "none.jpg");
        Directory.CreateDirectory(Application.persistentDataPath);
        web.DownloadFile("https://app.example/bg_l.jpg", saved, r => file = r.isHttpError ? "error" : "done");
        web.DownloadFile("https://app.example/none.jpg", notFound, null);
        web.GetTexture("https://app.example/bg_l.jpg", t => texture = t);
        web.GetTexture("https://app.example/none.jpg", t => missing = t);
        web.GetAssetBundle("https://app.example/bg_l.jpg", b => bundle = b);
        web.GetAudioClip("https://app.example/bg_l.jpg", a => clip = a);
        web.UploadByPut("https://app.example/none", new byte[] { 1 }, ok => put = ok);
        Host.Run(0.04f);
        Assert.Contains("\"encryptKey\": \"*|3,+|7\"", text);
        Assert.Equal("ok", form);
        // The multipart reply is the name of the file the server stored, and that file holds the
        // posted imgStr value.
        Assert.Equal("img", File.ReadAllText(Path.Combine(serverData, "files", multipart)));
        Assert.Equal("done", file);
        Assert.Equal(image, File.ReadAllBytes(saved));
        Assert.False(File.Exists(notFound));
        Assert.Equal(image, texture.EncodeToJPG());
        Assert.Equal((128, 8), (texture.width, texture.height));
        Assert.Null(missing);
        Assert.Equal(image, bundle.bytes);
        Assert.Equal(image, clip.bytes);
        Assert.False(put);

        Application.internetReachability = NetworkReachability.NotReachable;
        web.GetAudioClip("https://app.example/bg_l.jpg", a => noClip = a);
        Host.Run(0.04f);
        Assert.Null(noClip);
    }
}
