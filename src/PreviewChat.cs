/// <summary>
/// Pairs a ChatMsgType with a content string that is null until set.
/// </summary>
public struct PreviewChat
{
    public ChatMsgType msgType;
    public string content;
}
