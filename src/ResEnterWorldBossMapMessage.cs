/*
 * Carries one int result code and nothing else, written and read with the int helpers. A new
 * instance holds 0 until Result is set or a stream is read.
 */
using System.IO;

/// <summary>
/// Reply to ReqEnterWorldBossMapMessage with its result code. Id 915242.
/// </summary>
public class ResEnterWorldBossMapMessage : Message
{
    private int _result;

    public ResEnterWorldBossMapMessage() { }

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
        return 915242;
    }
}
