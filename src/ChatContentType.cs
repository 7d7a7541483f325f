/// <summary>
/// 聊天内容类型
/// </summary>
public enum ChatContentType
{
    /// <summary>
    /// Text is 0, so a default content type is text.
    /// </summary>
    Text,
    Voice
}
