/*
 * Holds only an int result code, moved by the int helpers in Serialize and Deserialize. There is
 * no other state, so a default instance writes a single 0 value.
 */
using System.IO;

/// <summary>
/// Reply to ReqExchangeCodeRewardMessage with its result code. Id 903248.
/// </summary>
public class ResExchangeCodeRewardMessage : Message
{
    private int _result;

    public ResExchangeCodeRewardMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _result);
    }

    public override void Deserialize(Stream stream)
    {
        _result = SerializeUtils.ReadInt(stream);
    }

    public int Result
    {
        get { return _result; }
        set { _result = value; }
    }

    public override int GetId()
    {
        return 903248;
    }
}
