/*
 * Message carrying one integer status, written and read as a single integer.
 */
using UnityEngine;
using System;

public class ResStartAdvanceTrialBattleMessage : Message
{
    /// <summary>
    /// 状态：0成功
    /// </summary>
    private Int32 _status;

    public ResStartAdvanceTrialBattleMessage() { }

    public override void Serialize(System.IO.Stream stream)
    {
        SerializeUtils.WriteInt(stream, _status);
    }

    public override void Deserialize(System.IO.Stream stream)
    {
        // Only 0 is documented; any other value is stored unchanged for callers to interpret.
        _status = SerializeUtils.ReadInt(stream);
    }


    /// <summary>
    /// 状态：0成功
    /// </summary>
    public Int32 Status
    {
        get { return _status; }
        set { _status = value; }
    }

    public override int GetId()
    {
        return 224101;
    }
}
