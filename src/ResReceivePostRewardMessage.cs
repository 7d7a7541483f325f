/*
 * Carries one int result code as its only field, written and read with a single int call each way.
 */
using System.IO;

/// <summary>
/// Reply to ReqReceivePostRewardMessage: Result 0 is success. Id 916289.
/// </summary>
public class ResReceivePostRewardMessage : Message
{
    private int _result;

    public ResReceivePostRewardMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _result);
    }

    public override void Deserialize(Stream stream)
    {
        // Kept as read; callers decide what a non-zero value means.
        _result = SerializeUtils.ReadInt(stream);
    }

    public int Result
    {
        get { return _result; }
        set { _result = value; }
    }

    public override int GetId()
    {
        return 916289;
    }
}
