/*
 * Message carrying one integer battle result, encoded as a single integer under the ID that GetId
 * returns.
 */
using UnityEngine;
using System;

public class ResEndAdvanceTrialBattleMessage : Message
{
    /// <summary>
    /// 战斗结果：0失败，1成功
    /// </summary>
    private Int32 _result;

    public ResEndAdvanceTrialBattleMessage() { }

    public override void Serialize(System.IO.Stream stream)
    {
        SerializeUtils.WriteInt(stream, _result);
    }

    public override void Deserialize(System.IO.Stream stream)
    {
        // Stored as read; a value outside 0 and 1 is kept as is, and callers decide how to treat
        // it.
        _result = SerializeUtils.ReadInt(stream);
    }


    /// <summary>
    /// 战斗结果：0失败，1成功
    /// </summary>
    public Int32 Result
    {
        get { return _result; }
        set { _result = value; }
    }

    public override int GetId()
    {
        return 224105;
    }
}
