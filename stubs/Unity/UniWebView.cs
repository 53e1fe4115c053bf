// Stand-in for the UniWebView plug-in: it keeps the address, the posted body, a history and the
// shown state, raises OnLoadBegin then OnLoadComplete (failed while offline, unless a file:// page
// that exists), prints the scripts that it is asked to run, and takes the page's messages from the
// host (ReceiveMessage).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Parses page messages and fakes the web view for tests: each load begins and completes inside the
/// call, with no browser behind it. SetBackgroundColor, SetUseWideViewPort and LoadWithOverviewMode
/// do nothing, and EvaluatingJavaScript only logs the script, where UniWebView runs it in the page.
/// </summary>
public class UniWebViewMessage
{
    public string rawMessage { get; }
    public string path { get; }
    public Dictionary<string, string> args { get; } = new Dictionary<string, string>();

    /// <summary>Parses "uniwebview://path?k=v&amp;..."; values are URL-decoded.</summary>
    public UniWebViewMessage(string raw)
    {
        rawMessage = raw;
        string rest = raw.Contains("://") ? raw.Substring(raw.IndexOf("://") + 3) : raw;
        int q = rest.IndexOf('?');
        path = q < 0 ? rest : rest.Substring(0, q);
        if (q < 0) return;
        foreach (string pair in rest.Substring(q + 1).Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            string[] kv = pair.Split('=', 2);
            args[Uri.UnescapeDataString(kv[0])] = kv.Length > 1 ? Uri.UnescapeDataString(kv[1].Replace('+', ' ')) : "";
        }
    }
}

public static class UniWebViewHelper
{
    public static string streamingAssetURLForPath(string path) => "file://" + Application.streamingAssetsPath + "/" + path;
}

public class UniWebView : MonoBehaviour
{
    public delegate void ReceivedMessageDelegate(UniWebView webView, UniWebViewMessage message);
    public delegate void LoadBeginDelegate(UniWebView webView, string loadingUrl);
    public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);

    public event ReceivedMessageDelegate OnReceivedMessage;
    public event LoadBeginDelegate OnLoadBegin;
    public event LoadCompleteDelegate OnLoadComplete;

    public string url;
    public bool backButtonEnable, zoomEnable, toolBarShow, autoShowWhenLoadComplete;
    readonly List<string> history = new List<string>();

    public string currentUrl { get; private set; }
    public string postedData { get; private set; }
    public bool shown { get; private set; }

    public void SetBackgroundColor(Color color) { }
    public void SetUseWideViewPort(bool use) { }
    public void LoadWithOverviewMode(bool overview) { }

    public void Load(string address) { url = address; Open(address, null); }
    public void Load(bool reload = false) => Open(url, null);
    public void Post(string address, string data) { url = address; Open(address, data); }
    public void Post(string data) => Open(url, data);

    void Open(string address, string data)
    {
        currentUrl = address;
        postedData = data;
        history.Add(address);
        Debug.Log("[webview] " + (data == null ? "load " : "post " + data + " to ") + address);
        OnLoadBegin?.Invoke(this, address);
        bool local = address != null && address.StartsWith("file://");
        bool success = local ? File.Exists(address.Substring(7)) : Application.internetReachability != NetworkReachability.NotReachable;
        OnLoadComplete?.Invoke(this, success, success ? null : "net::ERR_INTERNET_DISCONNECTED");
    }

    public void Show() { shown = true; }
    public void Hide() { shown = false; }
    public bool CanGoBack() => history.Count > 1;
    public string GetCurViewUrl(string fallback) => currentUrl ?? fallback;
    public void EvaluatingJavaScript(string script) => Debug.Log("[webview] js: " + script);

    /// <summary>Host call: the page posts a uniwebview:// message.</summary>
    public void ReceiveMessage(string raw) => OnReceivedMessage?.Invoke(this, new UniWebViewMessage(raw));
}
