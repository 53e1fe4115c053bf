/// <summary>
/// 分享的数据
/// </summary>
public class ShareData
{
    public string type;
    public string title;
    public string picture;
    public string url;
    public string appUrl;
}
