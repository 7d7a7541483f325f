/*
 * Message carrying only an activity ID, encoded as one integer, tagged by the ID that GetId
 * returns.
 */
using UnityEngine;
using System;

public class ReqActivityInstanceChallengeFinishMessage : Message
{
    private Int32 _actId;

    public ReqActivityInstanceChallengeFinishMessage() { }

    public override void Serialize(System.IO.Stream stream)
    {
        SerializeUtils.WriteInt(stream, _actId);
    }

    public override void Deserialize(System.IO.Stream stream)
    {
        _actId = SerializeUtils.ReadInt(stream);
    }

    public Int32 actId
    {
        get { return _actId; }
        set { _actId = value; }
    }

    public override int GetId()
    {
        // Fixed ID that tags this message type; it differs from the challenge request's 833100.
        return 833101;
    }
}
