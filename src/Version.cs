using System;
using UnityEngine;

/// <summary>
/// 初始化数据reserve2里的版本信息
/// </summary>
[Serializable]
public class Version
{
    [SerializeField]
    public string version;
    [SerializeField]
    public int isMustUpdate;
    [SerializeField]
    public string updateUrl;
    [SerializeField]
    public string appId;
}
