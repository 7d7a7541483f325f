/*
 * Message carrying a single trial ID as one integer, unlike the 224103 message that carries a
 * whole list of them.
 */
using UnityEngine;
using System;

public class ResOneAdvanceTrialInfoMessage : Message
{
    /// <summary>
    /// 刚刚通过的一次试炼关卡ID
    /// </summary>
    private Int32 _passedAdvanceTrialId;

    public ResOneAdvanceTrialInfoMessage() { }

    public override void Serialize(System.IO.Stream stream)
    {
        // One integer with no count prefix, so the payload is just the ID.
        SerializeUtils.WriteInt(stream, _passedAdvanceTrialId);
    }

    public override void Deserialize(System.IO.Stream stream)
    {
        _passedAdvanceTrialId = SerializeUtils.ReadInt(stream);
    }


    /// <summary>
    /// 刚刚通过的一次试炼关卡ID
    /// </summary>
    public Int32 PassedAdvanceTrialId
    {
        get { return _passedAdvanceTrialId; }
        set { _passedAdvanceTrialId = value; }
    }

    public override int GetId()
    {
        return 224104;
    }
}
