/// <summary>
/// None is 0, so a default click type does nothing.
/// </summary>
public enum HongBaoClickType
{
    None=0,     //啥都不是
    Send,       //等待服务器消息
    Recive,     //领取
    Main,       //主界面
}
