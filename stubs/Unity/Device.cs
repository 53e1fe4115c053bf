// Stand-in for the Android device and the Java plugins that the scripts reach through the bridge:
// UnityPlayer, the ad SDK, the cookie SDK, the updater, the system browser, the photo picker and
// the share sheet. Each prints what it does. Settings: UNITY_DEVICE (the device's shared folder),
// UNITY_DEVICE_PACKAGES (installed packages, comma-separated), UNITY_DEVICE_GALLERY (the image the
// photo picker returns).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using com.unity3d.player;

namespace UnityEngine
{
    public static class Device
    {
        public static string folder = Environment.GetEnvironmentVariable("UNITY_DEVICE");
        public static string packages = Environment.GetEnvironmentVariable("UNITY_DEVICE_PACKAGES") ?? "";
        public static string gallery = Environment.GetEnvironmentVariable("UNITY_DEVICE_GALLERY");

        internal static string Folder => folder ?? Path.Combine(Application.persistentDataPath, "device");
        internal static bool Installed(string pkg) => packages.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).Contains(pkg);
        internal static void Print(string what) => Console.Out.WriteLine("[device] " + what);
    }
}

namespace android.app
{
    public class Activity { public override string ToString() => "UnityPlayerActivity"; }
}

namespace com.unity3d.player
{
    public static class UnityPlayer
    {
        public static global::android.app.Activity currentActivity = new global::android.app.Activity();

        /// <summary>Delivered on the next frame, as on a device.</summary>
        public static void UnitySendMessage(string gameObject, string method, string message) => Host.Post(gameObject, method, message);
    }
}

namespace com.lali.main
{
    /// <summary>The ad SDK: every answer goes to SDKManager.AdsEventHandler.</summary>
    public class Main
    {
        static Main shared;
        static int nextId;
        readonly HashSet<string> loaded = new HashSet<string>();

        public static Main getInstance() => shared ??= new Main();

        static void Answer(string code) => UnityPlayer.UnitySendMessage("SDKManager", "AdsEventHandler", code);

        public void unityInit(object activity, string cid, string appId, string userId, string version)
        {
            Device.Print("ad SDK init " + cid + " " + appId);
            Answer("0");
        }

        public void loadNextAd(string cid, int type)
        {
            string ad = ++nextId + "&&" + type;
            loaded.Add(ad);
            Device.Print("ad loaded " + ad);
            Answer("6##" + ad);
        }

        public int isLoaded(string ad) => ad != null && loaded.Contains(ad) ? 1 : 0;

        public void showLoadedAd(string cid, string ad)
        {
            loaded.Remove(ad);
            Device.Print("ad shown " + ad);
            Answer("2");
            Answer("3");
        }
    }
}

namespace com.zenvitia.main
{
    /// <summary>The same ad SDK under the name that ChangeBtn uses.</summary>
    public class Main : com.lali.main.Main { }
}

namespace com.android.unitysdk.cookie
{
    /// <summary>The cookie SDK: the token lives in a file of the device's shared folder.</summary>
    public class MyCookie
    {
        static string FilePath => Path.Combine(Device.Folder, "cookie.txt");

        public void SetCookie(object activity, string token)
        {
            Directory.CreateDirectory(Device.Folder);
            File.WriteAllText(FilePath, token);
        }

        public string GetCookie(object activity) => File.Exists(FilePath) ? File.ReadAllText(FilePath) : "";

        public static bool isAvilible(object activity, string packageName) => Device.Installed(packageName);

        public static void startActivityForPackage(object activity, string packageName) =>
            Device.Print("start " + packageName + (Device.Installed(packageName) ? "" : " failed: not installed"));
    }
}

namespace com.norvatro.unityandroid_update
{
    public class UpdateGame
    {
        public static UpdateGame getInstance() => new UpdateGame();
        public void GoUpdate(object activity, string packageName, string url) => Device.Print("update " + packageName + " from " + url);
    }
}

namespace com.personal.norvatro.open_webview
{
    public static class Main
    {
        public static void OpenAndroidWebView(object activity, string url) => Device.Print("browser opens " + url);
    }
}

namespace com.unity.photo.spider
{
    /// <summary>The photo picker: sends the gallery image, base64, to object.method; no image is a cancelled pick.</summary>
    public class SDKManager
    {
        public void SettingAvaterFormMobile(object activity, string objectName, string method)
        {
            string image = Device.gallery ?? Path.Combine(Application.streamingAssetsPath, "bgl.jpg");
            if (!File.Exists(image)) { Device.Print("photo pick cancelled"); return; }
            Device.Print("photo picked " + image);
            UnityPlayer.UnitySendMessage(objectName, method, Convert.ToBase64String(File.ReadAllBytes(image)));
        }
    }
}

namespace com.android.unitysdk.share
{
    public static class Share
    {
        public static void share(object activity, string type, string title, string picture, string url, string appUrl) =>
            Device.Print("share to " + type + ": " + title + " " + picture + " " + url + " " + appUrl);
    }
}
