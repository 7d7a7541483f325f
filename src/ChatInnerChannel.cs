/// <summary>
/// 游戏内聊天频道
/// </summary>
public enum ChatInnerChannel
{
    /// <summary>
    /// WorldAndAnnouncement is 0, so Gang is 2 here but 1 in ChatChannel.
    /// </summary>
    WorldAndAnnouncement,   //世界和喇叭
    World,  //世界
    Gang,   //帮派
    Whisper  //私聊
}
