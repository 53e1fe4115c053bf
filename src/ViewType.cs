/// <summary>
/// ui所在的队列
/// </summary>
public enum ViewType
{
    Default,
    Tip,
    Permanent
}
