/*
 * Runs UnityWebRequest operations as coroutines on one MonoBehaviour, so callers get results
 * through callbacks instead of blocking. Each public method only starts a private coroutine. That
 * coroutine sends the request, yields until it finishes, then invokes the callback if one was
 * given. GET, POST and file-download callbacks receive the request itself and must check its
 * error. Texture, audio and asset bundle loaders pass the decoded object, or null on failure, and
 * the PUT upload reports a bool. Instance creates a GameObject holding the component on first use
 * if none has woken yet.
 */
using UnityEngine;
using UnityEngine.Networking;
using System;
using System.Collections;
using System.Collections.Generic;

public class C_UnityWebRequest : MonoBehaviour
{
    /// <summary>
    /// Lazy accessor: if no component has set the field, it creates a GameObject and adds one.
    /// AddComponent runs Awake, which sets the same field again.
    /// </summary>
    public static C_UnityWebRequest Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject obj = new GameObject("C_UnityWebRequest");
                instance = obj.AddComponent<C_UnityWebRequest>();
            }
            return instance;
        }
    }
    private static C_UnityWebRequest instance;
    /// <summary>
    /// Each woken component replaces the static reference, so with several in a scene the last one
    /// to wake serves Instance.
    /// </summary>
    void Awake() { instance = this; }

    /// <summary>
    /// 发送Get请求得到数据,委托回调函数中判断(uwr.error == null)为成功
    /// </summary>
    public void Get(string url, Action<UnityWebRequest> actionResult)
    {
        // Coroutines run on this component, so they stop if its GameObject is destroyed or
        // deactivated.
        StartCoroutine(_Get(url, actionResult));
    }

    public void DownloadFile(string url, string downloadFilePathAndName, Action<UnityWebRequest> actionResult)
    {
        // DownloadFileHandler writes the response body to downloadFilePathAndName; the callback
        // gets the request so it can check for errors.
        StartCoroutine(_DownloadFile(url, downloadFilePathAndName, actionResult));
    }
    /// <summary>
    /// 下载图片
    /// </summary>
    public void GetTexture(string url, Action<Texture2D> actionResult)
    {
        StartCoroutine(_GetTexture(url, actionResult));
    }
    /// <summary>
    /// 下载assetbundle
    /// </summary>
    /// <param name="url"></param>
    /// <param name="actionResult"></param>
    public void GetAssetBundle(string url, Action<AssetBundle> actionResult)
    {
        StartCoroutine(_GetAssetBundle(url, actionResult));

    }
    /// <summary>
    /// 下载Audio
    /// </summary>
    public void GetAudioClip(string url, Action<AudioClip> actionResult, AudioType audioType = AudioType.WAV)
    {
        // audioType defaults to WAV and has to match the file's format for
        // DownloadHandlerAudioClip to decode it.
        StartCoroutine(_GetAudioClip(url, actionResult, audioType));
    }


    /// <summary>
    /// 发送post请求，用于上传图片或文件
    /// </summary>
    public void Post(string serverURL, System.Collections.Generic.List<IMultipartFormSection> lstformData, Action<UnityWebRequest> actionResult)
    {
        StartCoroutine(_Post(serverURL, lstformData, actionResult));
    }

    /// <summary>
    /// 数据类型是普通的post请求
    /// </summary>
    public void Post(string serverURL, string strData, Action<UnityWebRequest> actionResult)
    {
        StartCoroutine(_Post(serverURL, strData, actionResult));
    }
    public void Post(string serverURL, WWWForm from, Action<UnityWebRequest> actionResult)
    {
        // Form-field overload; UnityWebRequest.Post encodes the form.
        StartCoroutine(_Post(serverURL, from, actionResult));
    }


    public void UploadByPut(string url, byte[] contentBytes, Action<bool> actionResult)
    {
        // Passes an empty string as the content type, which replaces the coroutine's octet-stream
        // default.
        StartCoroutine(_UploadByPut(url, contentBytes, actionResult, string.Empty));
    }




    #region Coroutine Methods
    IEnumerator _Get(string url, Action<UnityWebRequest> actionResult)
    {
        Debug.Log("url:" + url);
        // The using block disposes the request after the callback returns, so the callback must
        // read what it needs from uwr before returning.
        using (UnityWebRequest uwr = UnityWebRequest.Get(url))
        {
            // Yields until the request finishes; the callback then runs on success and failure
            // alike.
            yield return uwr.Send();
            if (actionResult != null)
            {
                Debug.Log("uwr 2:" + uwr.downloadHandler.text);
                actionResult(uwr);
            }
        }
    }

    IEnumerator _DownloadFile(string url, string downloadFilePathAndName, Action<UnityWebRequest> actionResult)
    {
        UnityWebRequest uwr = new UnityWebRequest(url, UnityWebRequest.kHttpVerbGET);
        uwr.downloadHandler = new DownloadHandlerFile(downloadFilePathAndName);
        yield return uwr.Send();
        if (actionResult != null)
        {
            actionResult(uwr);
        }
    }

    IEnumerator _GetTexture(string url, Action<Texture2D> actionResult)
    {
        UnityWebRequest uwr = new UnityWebRequest(url);
        // Passing true makes the texture readable, so scripts can access its pixels after loading.
        DownloadHandlerTexture downloadTexture = new DownloadHandlerTexture(true);
        uwr.downloadHandler = downloadTexture;
        yield return uwr.Send();

        Texture2D t = null;
        if (!uwr.isNetworkError && !uwr.isHttpError)
        {
            t = downloadTexture.texture;
        }
        if (actionResult != null)
        {
            actionResult(t);
        }
    }

    IEnumerator _GetAudioClip(string url, Action<AudioClip> actionResult, AudioType audioType)
    {
        UnityWebRequest uwr = new UnityWebRequest(url);
        DownloadHandlerAudioClip downloadAudioClip = new DownloadHandlerAudioClip(url, audioType);
        uwr.downloadHandler = downloadAudioClip;
        yield return uwr.Send();

        AudioClip a = null;
        // On a network or HTTP error the callback gets null, as for textures.
        if (!uwr.isNetworkError && !uwr.isHttpError)
        {
            a = downloadAudioClip.audioClip;
        }
        if (actionResult != null)
        {
            actionResult(a);
        }
    }

    IEnumerator _GetAssetBundle(string url, Action<AssetBundle> actionResult)
    {
        UnityWebRequest www = new UnityWebRequest(url);
        // 0 is the CRC argument, which means no CRC check is made on the bundle.
        DownloadHandlerAssetBundle handler = new DownloadHandlerAssetBundle(www.url, 0);
        www.downloadHandler = handler;
        yield return www.Send();

        AssetBundle bundle = null;
        if (!www.isNetworkError && !www.isHttpError)
        {
            bundle = handler.assetBundle;
        }
        if (actionResult != null)
        {
            actionResult(bundle);
        }

    }

    IEnumerator _Post(string serverURL, List<IMultipartFormSection> lstformData, Action<UnityWebRequest> actionResult)
    {
        // The section list is sent as a multipart/form-data body.
        UnityWebRequest uwr = UnityWebRequest.Post(serverURL, lstformData);
        yield return uwr.Send();

        // Errors are only logged here; the callback still receives the request and has to check it
        // itself.
        if (uwr.isNetworkError || uwr.isHttpError)
        {
            Debug.Log(uwr.error);
        }
        else
        {
            Debug.Log("_Post complete!");
        }
        if (actionResult != null)
        {
            actionResult(uwr);
        }
    }

    IEnumerator _Post(string serverURL, WWWForm form, Action<UnityWebRequest> actionResult)
    {
        UnityWebRequest uwr = UnityWebRequest.Post(serverURL, form);
        yield return uwr.Send();

        if (uwr.isNetworkError || uwr.isHttpError)
        {
            Debug.Log(uwr.error);
        }
        else
        {
            Debug.Log("_Post complete!");
        }
        if (actionResult != null)
        {
            actionResult(uwr);
        }
    }

    IEnumerator _Post(string serverURL, string data, Action<UnityWebRequest> actionResult)
    {
        // Plain string body; as with the other overloads, the callback gets the request whatever
        // the outcome.
        UnityWebRequest uwr = UnityWebRequest.Post(serverURL, data);
        yield return uwr.Send();
        if (uwr.isHttpError || uwr.isNetworkError)
        {
            Debug.Log(uwr.error);
        }
        else
        {
            Debug.Log("_Post complete!");
        }
        if (actionResult != null)
        {
            actionResult(uwr);
        }
    }

    IEnumerator _UploadByPut(string url, byte[] contentBytes, Action<bool> actionResult, string contentType = "application/octet-stream")
    {
        // Builds the PUT by hand: the raw bytes become the body and contentType labels them.
        UnityWebRequest uwr = new UnityWebRequest(url, UnityWebRequest.kHttpVerbPUT);
        UploadHandler uploader = new UploadHandlerRaw(contentBytes);
        uploader.contentType = contentType;
        uwr.uploadHandler = uploader;

        yield return uwr.Send();

        // Starts true and becomes false on a network or HTTP error, so the callback learns only
        // success or failure, not the response.
        bool res = true;
        if (uwr.isNetworkError || uwr.isHttpError)
        {
            res = false;
        }
        if (actionResult != null)
        {
            actionResult(res);
        }
    }
    #endregion
}
