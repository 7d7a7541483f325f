/*
 * Carries one int result code, written and read with the int helpers. A new instance holds 0 until
 * Result is set or a stream is read.
 */
using System.IO;

/// <summary>
/// Reply to ReqEndBattleMessage: Result 0 is a win. Id 901241.
/// </summary>
public class ResEndBattleMessage : Message
{
    private int _result;

    public ResEndBattleMessage() { }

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
        return 901241;
    }
}
