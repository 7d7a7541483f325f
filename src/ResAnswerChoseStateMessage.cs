/*
 * Message carrying a single integer state, written and read as one integer.
 */
using UnityEngine;
using System;

public class ResAnswerChoseStateMessage : Message
{
    /// <summary>
    /// 0：活动已完成，不能再答题 1：答题正常
    /// </summary>
    private Int32 _state;

    public ResAnswerChoseStateMessage() { }

    public override void Serialize(System.IO.Stream stream)
    {
        SerializeUtils.WriteInt(stream, _state);
    }

    public override void Deserialize(System.IO.Stream stream)
    {
        // The value is stored as read, so codes other than 0 and 1 reach callers unchanged.
        _state = SerializeUtils.ReadInt(stream);
    }


    /// <summary>
    /// 0：活动已完成，不能再答题 1：答题正常
    /// </summary>
    public Int32 State
    {
        get { return _state; }
        set { _state = value; }
    }

    public override int GetId()
    {
        return 808107;
    }
}
