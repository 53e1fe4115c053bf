/*
 * String constants that name the dialog close and confirm messages and two ad-display messages.
 */
using UnityEngine;

public class MessagePath
{
    public const string close = "close";//对话框关闭的消息
    public const string showVungle = "showVungle";
    public const string showApplovin = "showApplovin";
    public const string play = "play";//对话框确认的消息
}
