/*
 * Plain holder for a card's type, count and visibility, all set once by the constructor.
 */
using UnityEngine;

/// <summary>
/// 临时的card数据
/// </summary>
public class WebCardData
{
    public string type;
    public int number;
    public bool isShow;
    public WebCardData(string cardType, int num, bool isShowCard)
    {
        type = cardType;
        number = num;
        isShow = isShowCard;
    }
}
