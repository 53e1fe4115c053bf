/*
 * Bridge to a native photo picker, plus helpers that turn the returned image data into textures.
 * The lazy singleton's constructor looks up the current Android activity and creates the Java SDK
 * object, so it depends on the Android player. SettingAvaterFormMobile asks that object to pick a
 * photo and to call back the named Unity object. SavePhoto and SaveMiniPhoto decode Base64 into a
 * Texture2D, and GetCutSize computes a size that fits within given bounds.
 */
using System.Runtime.InteropServices;
using UnityEngine;


public class PhotoManager  {
    private static PhotoManager instance;
    public static PhotoManager Instance
    {
        get
        {
            if (instance == null)
                instance = new PhotoManager();
            return instance;
        }
    }

    public PhotoManager()
    {
        AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        unityActivity = player.GetStatic<AndroidJavaObject>("currentActivity");
        m_PhotoManagerObj = new AndroidJavaObject("com.unity.photo.spider.SDKManager");
    }
    private AndroidJavaObject unityActivity;
    private AndroidJavaObject m_PhotoManagerObj;
    /// <summary>
    /// Binds to a native function that is linked into the iOS build.
    /// </summary>
    [DllImport("__Internal")]
    private static extern void SettingAvaterFormiOS(string strObjectName, string strFuncName, string strFileName);
    public void SettingAvaterFormMobile(string strObjectName, string strFuncName, string strFileName)
    {
        if (string.IsNullOrEmpty(strObjectName) || string.IsNullOrEmpty(strFuncName) || string.IsNullOrEmpty(strFileName))
        {
            Debug.Log("NativeHandle::SettingAvaterFormMobile params is invalid");
            return;
        }
        Debug.Log("NativeHandle::SettingAvaterFormMobile no handle at this Modlue");
        if (m_PhotoManagerObj == null)
            return;

        // Only the object name is passed on. The callback method is the fixed name "SavePhoto",
        // and the other two arguments are only checked for being non-empty.
        m_PhotoManagerObj.Call("SettingAvaterFormMobile", unityActivity, strObjectName, "SavePhoto");
    }
    public Texture2D SavePhoto(string base64)
    {
        // Throws FormatException when the string is not valid Base64.
        byte[] bt64 = System.Convert.FromBase64String(base64);
        return BytesToPic(bt64);
    }
    //设置小头像
    public Texture2D SaveMiniPhoto(string base64)
    {
        byte[] bt64 = System.Convert.FromBase64String(base64);
        return BytesToPic(bt64);
    }
    private Texture2D Base64ToPic(string base64)
    {
        Texture2D texture2D = new Texture2D(600,400);
        byte[] bitdata = System.Convert.FromBase64String(base64);
        texture2D.LoadImage(bitdata);
        return texture2D;
    }
    //从字节数组转换为Texture2D
    public Texture2D BytesToPic(byte[] bytes)
    {
        // LoadImage resizes the texture to the dimensions of the decoded PNG or JPG data.
        Texture2D texture2D = new Texture2D(600, 400);
        texture2D.LoadImage(bytes);
        return texture2D;
    }

    public static void GetCutSize(int targetHeight, int targetWidth, int curHeight, int curWidth, ref int newHeight, ref int newWidth)
    {
        // Scales down to fit and never scales up: it fits the width first, then the height if the
        // result is still too tall. Example: target 200 high by 300 wide, current 800 by 600. The
        // ratio 300/600 gives a height of 400, which is too tall, so the ratio 200/800 = 0.25
        // gives 200 by 150. The int casts truncate.
        float ratio = 1;
        if (curWidth > targetWidth)
        {
            ratio = (float)targetWidth / curWidth;
        }

        newHeight = (int)(curHeight * ratio);
        if (newHeight > targetHeight)
        {
            ratio = (float)targetHeight / curHeight;
        }
        newHeight = (int)(curHeight * ratio);
        newWidth = (int)(curWidth * ratio);
    }
 }
