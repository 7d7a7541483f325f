/*
 * Two ints travel in a fixed order, the result first and the rob count second. Deserialize must
 * read them in that order or the two values swap.
 */
using System.IO;

/// <summary>
/// End of a butterfly battle: its result code and the rob count. Id 902247.
/// </summary>
public class ResEndButterflyMessage : Message
{
    private int _result;

    /// <summary>
    /// This is sent after the result in every case, and nothing here ties its value to the result.
    /// </summary>
    private int _robCount;

    public ResEndButterflyMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _result);
        SerializeUtils.WriteInt(stream, _robCount);
    }

    public override void Deserialize(Stream stream)
    {
        _result = SerializeUtils.ReadInt(stream);
        _robCount = SerializeUtils.ReadInt(stream);
    }

    public int Result
    {
        get { return _result; }
        set { _result = value; }
    }

    public int RobCount
    {
        get { return _robCount; }
        set { _robCount = value; }
    }

    public override int GetId()
    {
        return 902247;
    }
}
