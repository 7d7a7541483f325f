/// <summary>
/// Buff types: None at zero and FadeToBlackBuff at one.
/// </summary>
public enum BuffType
{
    None = 0,
    FadeToBlackBuff = 1, //视觉上的一种buff，效果为屏幕出现渐黑，tips从道具数据库中读取
}
