/*
 * Message carrying one integer count, written and read as a single integer.
 */
using UnityEngine;
using System;

public class ResJoinNumMessage : Message
{
    /// <summary>
    /// -1活动已结束;>=0参加人数
    /// </summary>
    private Int32 _num;

    public ResJoinNumMessage() { }

    public override void Serialize(System.IO.Stream stream)
    {
        SerializeUtils.WriteInt(stream, _num);
    }

    public override void Deserialize(System.IO.Stream stream)
    {
        // The sentinel -1 and real counts share this one field, so callers must test for a
        // negative value before using it as a count.
        _num = SerializeUtils.ReadInt(stream);
    }


    /// <summary>
    /// -1活动已结束;>=0参加人数
    /// </summary>
    public Int32 Num
    {
        get { return _num; }
        set { _num = value; }
    }

    public override int GetId()
    {
        return 808104;
    }
}
