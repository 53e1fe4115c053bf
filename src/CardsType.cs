/// <summary>
/// 刮刮卡类型：名字_中奖现金_未中奖花币
/// </summary>
public enum CardsType
{
    None,
    LuckShear_15_2500,
    EasyMoney_1_1000,
    LuckyStreak_1_1000
}
