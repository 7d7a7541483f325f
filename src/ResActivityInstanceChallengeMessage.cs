/*
 * Message carrying an activity ID and an integer state as two integers, the same layout as the
 * finish reply with ID 833202.
 */
using UnityEngine;
using System;

public class ResActivityInstanceChallengeMessage : Message
{
    private Int32 _actId;

    private Int32 _state;

    public ResActivityInstanceChallengeMessage() { }

    public override void Serialize(System.IO.Stream stream)
    {
        SerializeUtils.WriteInt(stream, _actId);
        SerializeUtils.WriteInt(stream, _state);
    }

    /// <summary>
    /// Reads actId before state, the order Serialize writes; swapping either side would put each
    /// value into the other field.
    /// </summary>
    public override void Deserialize(System.IO.Stream stream)
    {
        _actId = SerializeUtils.ReadInt(stream);
        _state = SerializeUtils.ReadInt(stream);
    }

    public Int32 actId
    {
        get { return _actId; }
        set { _actId = value; }
    }
    public Int32 state
    {
        get { return _state; }
        set { _state = value; }
    }

    public override int GetId()
    {
        return 833200;
    }
}
