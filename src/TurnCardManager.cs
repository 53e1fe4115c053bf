/*
 * Shows either the number of draws left or a fixed 20-point reward.
 */
using UnityEngine;
using UnityEngine.UI;

public class TurnCardManager : MonoBehaviour
{
    public static TurnCardManager instance;
    public Text subValue;
    public Text subType;
    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// 翻牌
    /// </summary>
    public void TurnCard(int max,int round)
    {
        // For example, max 5 and round 3 shows "2 draws". Once round reaches max, it shows "20
        // points".
        if (max > round)
        {
            subValue.text = (max - round).ToString();
            subType.text = "draws";
        }
        else
        {
            subValue.text = "20";
            subType.text = "points";
        }
    }
}
