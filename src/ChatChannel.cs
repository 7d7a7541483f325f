public enum ChatChannel
{
    /// <summary>
    /// World is 0 here but 1 in ChatInnerChannel, so the two do not cast across.
    /// </summary>
    World, //世界频道
    Gang,   //帮派频道
    Whisper, //私聊频道
}
