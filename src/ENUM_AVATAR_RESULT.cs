/// <summary>
/// 选择头像的结果
/// </summary>
public enum ENUM_AVATAR_RESULT
{
    eResult_Success,
    eResult_Cancel,
    eResult_Failed
}
