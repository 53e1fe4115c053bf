/*
 * Lazily created holder of this game's init data and of the login Token, which is kept in a cookie
 * through CookieSDKManager with PlayerPrefs as a read fallback. MToken re-reads storage on every
 * access. SetCookie writes the in-memory token back, so reading MToken first keeps the earlier
 * passList entries.
 */
using System.Collections.Generic;
using UnityEngine;
using GameInitD;
using System;

public class FightGameData
{
    private static FightGameData instance;
    public static FightGameData Instance
    {
        get
        {
            if (instance == null)
                instance = new FightGameData();
            return instance;
        }
    }

    private Token m_Token = new Token();
    public Token MToken
    { 
        get {
            m_Token = GetCookie();
            return m_Token;
        }
    }

    public GameInitData mGameData = new GameInitData();

    /// <summary>
    /// 存储token
    /// </summary>
    /// <param name="lastPass"></param>
    public void SetCookie(string lastPass)
    {
        m_Token.lastPass = lastPass;
        // Removing and then adding keeps each pass only once and moves the newest to the end of
        // passList.
        if (m_Token.passList.Contains(lastPass))
        {
            m_Token.passList.Remove(lastPass);
        }

        m_Token.passList.Add(lastPass);
        CookieSDKManager.Instance.SetToken(JsonUtility.ToJson(m_Token));
    }

    /// <summary>
    /// 获取Cookie保存的token
    /// </summary>
    /// <returns></returns>
    public Token GetCookie()
    {
        // Clears the list of the Token held so far before replacing it; callers of an earlier
        // MToken may still hold that Token.
        m_Token.passList.Clear();
        string jsonStr = string.Empty;
        try
        {
            jsonStr = CookieSDKManager.Instance.GetToken();
        }
        catch
        {
            Debug.Log("jsonStr 空");
        }
        Debug.Log(" Cookie Json" + (string.IsNullOrEmpty(jsonStr) ? " empty" : " loaded"));
        if (string.IsNullOrEmpty(jsonStr))
        {
            jsonStr = PlayerPrefs.GetString("token");
        }
        try
        {
            m_Token = JsonUtility.FromJson<Token>(jsonStr);
        }
        catch (Exception e)
        {
            m_Token = new Token();
            Debug.LogError("用json转Token失败");
        }
        // Both failure paths leave a non-null Token, so callers need no null check.
        if (m_Token == null)
            m_Token = new Token();
        Debug.Log("lastPass loaded: " + !string.IsNullOrEmpty(m_Token.lastPass));
        return m_Token;
    }

    public static string gameId
    {
        get
        {
            // Dots are removed, so the identifier "com.a.b" yields "comab_Android".
            string packageName = Application.identifier.Replace(".", string.Empty);
            return packageName + "_Android";
        }
    }
}

[Serializable]
public class Token
{
    [SerializeField]
    public string lastPass;
    [SerializeField]
    public List<string> passList = new List<string>();
}
