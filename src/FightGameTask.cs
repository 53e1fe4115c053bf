/*
 * Serializable entry of GameInitData.gameTaskList that describes a game: its name, icon, state,
 * download link and package name. JsonUtility fills these public fields by name.
 */
using UnityEngine;
using System;

[Serializable]
public class FightGameTask 
{
    [SerializeField]
    public string gameName;         //游戏名
    [SerializeField]
    public string state;
    [SerializeField]
    public string gameIcon;          //游戏小图标
    [SerializeField]
    public long serialVersionUID = 2167797769849735322L;
    [SerializeField]
    public string custom;
    [SerializeField]
    public string downloadUrl;      //下载地址
    [SerializeField]
    public string packageName;      //包名
}
