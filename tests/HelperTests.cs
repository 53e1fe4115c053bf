/*
 * Tests standalone helpers one fact at a time: queued view windows, EncryptModel's RSA, XOR and
 * pass-function encryption, posting encrypted JSON to the web view, parsing Adjust session
 * results, photo decoding and cut sizing, and the reachability check. The view, web and network
 * facts share Host and the static Application.internetReachability, so each one sets reachability
 * itself before asserting on it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using com.adjust.sdk;
using UnityEngine;
using Xunit;

public class HelperTests : EngineTest
{
    [Fact]
    public void QueuedViewsOpenReplaceAndCloseOnRetryOnlyWhileOnline()
    {
        // The Build callback assigns this, so the test keeps the parent that opened views are
        // expected to attach to.
        Transform ui = null;
        Host.Build(() => ui = Add<Transform>("UI", Add<Canvas>("Canvas").transform));

        ViewBase<UI_NoInter>.Open();
        Host.Run(0.1f);
        Transform first = ui.GetChild(0);
        Assert.Equal("UI_NoInter", first.name);
        // Opening the same view type again replaces the open view: the child count stays at 1, but
        // the instance is a new one.
        ViewBase<UI_NoInter>.Open();
        Host.Run(0.1f);
        Assert.Equal(1, ui.childCount);
        Transform second = ui.GetChild(0);
        Assert.NotSame(first, second);

        // With no network, the retry button leaves the view open; once the network is reachable,
        // the same tap closes it.
        Application.internetReachability = NetworkReachability.NotReachable;
        Host.Tap(second.Find("retryBtn").gameObject);
        Host.Run(0.1f);
        Assert.Equal(1, ui.childCount);
        Application.internetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
        Host.Tap(second.Find("retryBtn").gameObject);
        Host.Run(0.1f);
        Assert.Equal(0, ui.childCount);

        // This view closes from a tap on its root object, with no button involved.
        ViewBase<UI_NoInterShow>.Open();
        Host.Run(0.1f);
        Host.Tap(ui.GetChild(0).gameObject);
        Host.Run(0.1f);
        Assert.Equal(0, ui.childCount);
    }

    [Fact]
    public void RsaEncryptionPassFunctionsAndXorCryptRoundTrip()
    {
        using var rsa = RSA.Create(2048);
        FightGameData.Instance.mGameData.pubKey = rsa.ToXmlString(false);
        // 600 UTF-8 bytes exceed the 245 bytes that one PKCS#1 block of a 2048-bit key can hold,
        // so the output is three 256-byte blocks, which are decrypted one at a time and joined.
        string source = new string('x', 590) + "0123456789";
        byte[] sealedBytes = Convert.FromBase64String(System.Web.HttpUtility.UrlDecode(EncryptModel.RSAEncrypt(source)));
        Assert.Equal(3 * 256, sealedBytes.Length);
        byte[] opened = Enumerable.Range(0, 3).SelectMany(i => rsa.Decrypt(sealedBytes.Skip(i * 256).Take(256).ToArray(), RSAEncryptionPadding.Pkcs1)).ToArray();
        Assert.Equal(source, Encoding.UTF8.GetString(opened));

        byte[] plain = Encoding.UTF8.GetBytes("scratch card");
        // The clone keeps plain unchanged for the comparison even if DoCrypt writes into its
        // argument.
        byte[] crypted = EncryptModel.DoCrypt((byte[])plain.Clone());
        Assert.NotEqual(plain, crypted);
        Assert.Equal(plain, EncryptModel.UnCrypt(crypted));
        Assert.Null(EncryptModel.DoCrypt(null));

        var model = new EncryptModel();
        // Encryption computes 5 * 3 + 7 = 22, and decryption undoes it with (22 - 7) / 3 = 5; a
        // null list leaves values unchanged.
        model.InitPassFun("*|3,+|7", true);
        model.InitPassFun("-|7,/|3", false);
        Assert.Equal(22, model.GetEncryptInt(5));
        Assert.Equal(5, model.GetDecryptInt(22));
        var empty = new EncryptModel();
        empty.InitPassFun(null, true);
        Assert.Equal(5, empty.GetEncryptInt(5));
    }

    [Fact]
    public void OpenWebByPostSendsTheEncryptedJsonToTheWebView()
    {
        using var rsa = RSA.Create(2048);
        FightGameData.Instance.mGameData.pubKey = rsa.ToXmlString(false);
        Host.Build(() =>
        {
            Add<SDKManager>("SDKManager").gameObject.tag = "SDKManager";
            Add<WebManager>("WebManager");
        });
        // A short JSON fits one RSA block, so the body is jsonData= followed by one URL-encoded
        // Base64 block; Substring(9) strips that prefix.
        SDKManager.instance.OpenWebByPost("https://app.example/single/submit", "{\"score\":3}");
        UniWebView view = WebManager.instance._webView;
        Assert.StartsWith("jsonData=", view.postedData);
        byte[] sealedBytes = Convert.FromBase64String(System.Web.HttpUtility.UrlDecode(view.postedData.Substring(9)));
        Assert.Equal("{\"score\":3}", Encoding.UTF8.GetString(rsa.Decrypt(sealedBytes, RSAEncryptionPadding.Pkcs1)));
        Assert.True(view.shown);
        Assert.False(SDKManager.instance.isPlayed);
    }

    [Fact]
    public void AdjustSessionResultsFromJsonAndFromMap()
    {
        var failure = new AdjustSessionFailure("{\"adid\":\"a1\",\"message\":\"m\",\"timestamp\":\"t\",\"willRetry\":\"true\",\"jsonResponse\":{\"k\":\"v\",\"n\":{\"x\":\"1\"}}}");
        Assert.Equal(("a1", "m", "t", true), (failure.Adid, failure.Message, failure.Timestamp, failure.WillRetry));
        Assert.Equal("{\"k\":\"v\",\"n\":{\"x\":\"1\"}}", failure.GetJsonResponse());
        // From JSON, an unparsable willRetry throws, while the map constructor below turns the
        // same value into false and a non-JSON response into null.
        Assert.Throws<FormatException>(() => new AdjustSessionFailure("{\"willRetry\":\"maybe\"}"));

        var fromMap = new AdjustSessionFailure(new Dictionary<string, string> { ["adid"] = "a2", ["willRetry"] = "maybe", ["jsonResponse"] = "not json" });
        Assert.Equal("a2", fromMap.Adid);
        Assert.False(fromMap.WillRetry);
        Assert.Null(fromMap.JsonResponse);

        var success = new AdjustSessionSuccess(new Dictionary<string, string> { ["message"] = "ok", ["jsonResponse"] = "{\"k\":\"v\"}" });
        Assert.Equal("ok", success.Message);
        Assert.Equal("v", success.JsonResponse["k"]);
        // A jsonResponse given as a plain string yields null, and input that is not JSON leaves
        // the fields null instead of throwing.
        var fromJson = new AdjustSessionSuccess("{\"adid\":\"a3\",\"jsonResponse\":\"text\"}");
        Assert.Equal("a3", fromJson.Adid);
        Assert.Null(fromJson.JsonResponse);
        Assert.Null(new AdjustSessionSuccess("not json").Adid);
    }

    [Fact]
    public void PhotoHelpersDecodeBase64AndFitTheCut()
    {
        byte[] png = { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R', 0, 0, 0, 7, 0, 0, 0, 5, 8, 2, 0, 0, 0 };
        Texture2D photo = PhotoManager.Instance.SavePhoto(Convert.ToBase64String(png));
        // The decoded texture must re-encode to the same bytes and report the size stored in them.
        Assert.Equal(png, photo.EncodeToJPG());
        Assert.Equal((7, 5), (photo.width, photo.height));

        int h = 0, w = 0;
        // The cut keeps the 800:1200 shape of the last pair: a height of 100 gives a width of 150,
        // and a request larger than 200 by 300 is clamped to that size.
        PhotoManager.GetCutSize(400, 600, 800, 1200, ref h, ref w);
        Assert.Equal((400, 600), (h, w));
        PhotoManager.GetCutSize(100, 600, 800, 1200, ref h, ref w);
        Assert.Equal((100, 150), (h, w));
        PhotoManager.GetCutSize(400, 600, 200, 300, ref h, ref w);
        Assert.Equal((200, 300), (h, w));
    }

    [Fact]
    public void NetworkCheckFollowsReachability()
    {
        // Before any change, the reachability left by the test base lets the check pass; carrier
        // data counts as connected, with or without a URL.
        Assert.True(NetWorkManager.Instance.IsCanConnect());
        Application.internetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
        Assert.True(NetWorkManager.Instance.IsCanConnect("https://app.example/"));
        Application.internetReachability = NetworkReachability.NotReachable;
        Assert.False(NetWorkManager.Instance.IsCanConnect());
    }
}
