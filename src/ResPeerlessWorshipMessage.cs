/*
 * Carries one int result code for a worship request, and that single int is the whole body in both
 * directions.
 */
using System.IO;

/// <summary>
/// Reply to ReqPeerlessWorshipMessage: Result 0 is success. Id 916287.
/// </summary>
public class ResPeerlessWorshipMessage : Message
{
    private int _result;

    public ResPeerlessWorshipMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _result);
    }

    public override void Deserialize(Stream stream)
    {
        // Any int is accepted unchanged; interpreting it is left to the caller.
        _result = SerializeUtils.ReadInt(stream);
    }

    public int Result
    {
        get { return _result; }
        set { _result = value; }
    }

    public override int GetId()
    {
        return 916287;
    }
}
