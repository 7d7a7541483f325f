/// <summary>
/// Unlock is 0, so a default status means unlocked.
/// </summary>
public enum LockMsgStatus
{
    Unlock = 0, //解锁
    Lock,       //锁定
    TimeOut,    //超时
}
