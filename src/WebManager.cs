/*
 * Keeps one reusable UniWebView for showing web pages, reached through a static instance set in
 * Awake that survives scene loads. The GET and POST open paths either reuse the existing view or
 * create one on a "WebView" object, hook its load events, and then show or hide it. The last GET
 * URL is remembered, so a null or empty URL reopens it. If the network check fails or a page fails
 * to load, the load events redirect to a bundled local error page. Opening, hiding and destroying
 * also toggle the FakeViewManager's view when that manager exists.
 */
using UnityEngine;

public class WebManager : MonoBehaviour {

	public static WebManager instance;

    public UniWebView _webView;
    public bool isWebShow = false;
    string lastUrl;//记录上次URL
	// Use this for initialization
	void Awake () {
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// 创建弹出H5界面
	/// </summary>
	public void OpenWebViewByGet(string url =null,UniWebView.ReceivedMessageDelegate onReceivedMessage = null,bool isShow = true){
		Debug.LogError("打开Web界面");
		Debug.Log("URL:"+url);

		// A null or empty url reuses the previous one, so calling with null after opening a page
		// reloads that page; lastUrl stays null until a non-empty URL has been passed.
		if (string.IsNullOrEmpty(url))
			url = lastUrl;
		lastUrl = url;

		isWebShow = isShow;
        if(FakeViewManager.instance)
        {
            FakeViewManager.instance.ShowHideFakeView(isShow);
        }
		// An existing view is reloaded and shown whatever isShow says, and onReceivedMessage is
		// only attached when the view is first created, so a later caller's delegate is not hooked
		// up.
		if (_webView != null) {
            _webView.Load(url);
			_webView.Show();
		} else {
			Debug.Log ("创建webview");
            _webView = CreateWebView();
			_webView.backButtonEnable = true;
			_webView.SetBackgroundColor (new Color(1,1,1,0));
            _webView.zoomEnable = false;
            _webView.url = url;
			_webView.OnReceivedMessage += onReceivedMessage;
            
			Debug.Log ("网页开始加载");
			_webView.OnLoadBegin += OnLoadBegin;
			_webView.OnLoadComplete += OnLoadComplete;
			Debug.Log ("网页加载完成");
            // Whether the page appears once loading finishes follows isShow.
            _webView.autoShowWhenLoadComplete = isShow;
			_webView.Load (false);
			if (isShow) {
				_webView.Show();
				Debug.Log ("显示网页");
				GameObject.FindGameObjectWithTag ("SDKManager").GetComponent<AdsManager> ().enabled = true;
			} else {
				_webView.Hide ();
			}
		}
	}

	public string GetLocalUrl(){
		string filePath = "UniWebViewDemo/LoseAndError/nointer.html";

		return UniWebViewHelper.streamingAssetURLForPath(filePath);
	}

    void OnLoadBegin(UniWebView webview, string loadingurl)
    {

		Debug.LogError("当前进入页面："+loadingurl);
        // The "nointer" check stops the redirect from firing again while the local error page
        // itself is loading, which would otherwise repeat whenever the network check fails.
        if (!NetWorkManager.Instance.IsCanConnect(null)&&!loadingurl.Contains("nointer"))
        {
			Debug.LogError("进入本地错误页面");
			string filePath = GetLocalUrl();

            SDKManager.instance.OpenWebByGet(filePath, true);
        }
    }
    void OnLoadComplete(UniWebView webView, bool success, string errorMessage)
    {
        // Same guard as OnLoadBegin: only a failed load of a page other than the local error page
        // redirects.
        if (!success&&!webView.currentUrl.Contains("nointer"))
        {
            Debug.LogError("网络连接状态：" + errorMessage);


			string filePath = GetLocalUrl();

            SDKManager.instance.OpenWebByGet(filePath, true);
        }
    }

    public void OpenWebViewByPost(string url = null, string base64Str = null, UniWebView.ReceivedMessageDelegate onReceivedMessage = null, bool isShow = true)
    {
        Debug.LogError("打开Web界面");
        isWebShow = isShow;
        if (FakeViewManager.instance)
        {
            FakeViewManager.instance.ShowHideFakeView(isShow);
        }
        if (_webView != null)
        {
            // A non-null url that differs from the view's current one posts to that url; otherwise
            // base64Str is posted to the current page.
            if(_webView.url != url && url!=null)
            { 
                _webView.Post(url, base64Str);
                _webView.Show();
            }
            else
            {
                _webView.Post(base64Str);
                _webView.Show();
            }
        }
        else
        {
            _webView = CreateWebView();
            _webView.backButtonEnable = true;
            _webView.SetUseWideViewPort(true);            
            _webView.LoadWithOverviewMode(true);
            _webView.SetBackgroundColor(new Color(1, 1, 1, 0));
            _webView.zoomEnable = false;
            _webView.url = url; 
            _webView.OnReceivedMessage += onReceivedMessage;
            _webView.OnLoadBegin += OnLoadBegin;
            _webView.OnLoadComplete += OnLoadComplete;
            _webView.autoShowWhenLoadComplete = isShow;
            _webView.Post(base64Str);
            if (isShow)
            {
                _webView.Show();
            }
            else
            {
                _webView.Hide();
            }
        }
    }

    UniWebView CreateWebView()
    {
        // Reuses a GameObject named WebView if one exists, but always adds a new UniWebView
        // component to it.
        GameObject go = GameObject.Find("WebView");
        if (go == null)
        {
            go = new GameObject("WebView");
        }
        UniWebView ret = go.AddComponent<UniWebView>();
        // Parenting under this manager keeps the view alive across scene loads along with it.
        ret.transform.parent = transform;
        ret.toolBarShow = false;
        return ret;
    }
    
    public bool GoBackView()
    {
        // Hides the view and returns true only when a view exists and has no history to go back
        // to; otherwise returns false, including when no view exists.
        if (_webView != null&&!_webView.CanGoBack()) 
        {
            HideWebView();
            return true;
        }
        return false;
    }

    public void HideWebView()
    {
        isWebShow = false;
        if (_webView != null)
        {
            _webView.Hide();
        }
        if (FakeViewManager.instance)
        {
            FakeViewManager.instance.ShowHideFakeView(false);
        }
    }
    public string GetCurViewUrl(string url)
    {
        if (_webView != null)
        {
            // Delegates to the view when one exists; otherwise the given url comes back unchanged.
            return _webView.GetCurViewUrl(url);
        }
        else
        {
            return url;
        }

    }
    //销毁webview
    public void DestroyWebView()
    {
        // Only the component is destroyed; once destruction completes, _webView compares equal to
        // null, so the next open call creates a new view.
        Destroy(_webView);
        if (FakeViewManager.instance)
        {
            FakeViewManager.instance.ShowHideFakeView(false);
        }
    }

    public void ShowWebView()
    {
        if (_webView != null)
        {
            _webView.Show();
        }
    }
    void OnApplicationQuit()
    {
        Destroy(_webView);
    }
}
