/*
 * Message carrying an activity ID and an integer state, both written and read as integers in that
 * order.
 */
using UnityEngine;
using System;

public class ResActivityInstanceChallengeFinishMessage : Message
{
    private Int32 _actId;

    private Int32 _state;

    public ResActivityInstanceChallengeFinishMessage() { }

    /// <summary>
    /// The field layout matches the challenge reply with ID 833200; only GetId's value tells the
    /// two apart.
    /// </summary>
    public override void Serialize(System.IO.Stream stream)
    {
        SerializeUtils.WriteInt(stream, _actId);
        SerializeUtils.WriteInt(stream, _state);
    }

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
        return 833202;
    }
}
