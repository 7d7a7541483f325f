using System;

/// <summary>
/// A request that holds the message lock until its reply comes, as UnityNetWork reports it when
/// the reply is late: MsgType is the request's class, e.g. typeof(ReqStartArenaMessage).
/// </summary>
public class LockMsgInfo
{
    private Type _msgType;
    private float _lockTime;

    public LockMsgInfo(Type msgType, float lockTime)
    {
        _msgType = msgType;
        _lockTime = lockTime;
    }

    public Type MsgType
    {
        get { return _msgType; }
    }

    /// <summary>
    /// Time.realtimeSinceStartup when the request was sent.
    /// </summary>
    public float LockTime
    {
        get { return _lockTime; }
    }
}
