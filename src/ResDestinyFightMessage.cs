/*
 * Pairs a result code with an index, written and read as two ints in that order.
 */
using System.IO;

/// <summary>
/// Reply to ReqDestinyFightMessage: Result 0 is success, then the destiny fight id. Id 906240.
/// </summary>
public class ResDestinyFightMessage : Message
{
    private int _result;

    /// <summary>
    /// This is serialized whatever Result holds. Nothing here resets it, so on a non-zero Result it
    /// holds whatever was last set or read.
    /// </summary>
    private int _index;

    public ResDestinyFightMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _result);
        SerializeUtils.WriteInt(stream, _index);
    }

    public override void Deserialize(Stream stream)
    {
        _result = SerializeUtils.ReadInt(stream);
        _index = SerializeUtils.ReadInt(stream);
    }

    public int Result
    {
        get { return _result; }
        set { _result = value; }
    }

    public int Index
    {
        get { return _index; }
        set { _index = value; }
    }

    public override int GetId()
    {
        return 906240;
    }
}
