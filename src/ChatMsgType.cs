/// <summary>
/// 聊天信息的类型
/// </summary>
public enum ChatMsgType
{
    /// <summary>
    /// Announcement is 0; World, Gang and Whisper are 1 to 3, as in ChatInnerChannel.
    /// </summary>
    Announcement,//公告信息
    World, //世界频道
    Gang,   //帮派频道
    Whisper //私聊频道
}
