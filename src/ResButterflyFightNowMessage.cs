/*
 * Carries a single int result code as the whole body; Deserialize overwrites Result with the int
 * it reads.
 */
using System.IO;

/// <summary>
/// Reply to ReqButterflyFightNowMessage with its result code. Id 902241.
/// </summary>
public class ResButterflyFightNowMessage : Message
{
    private int _result;

    public ResButterflyFightNowMessage() { }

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
        // The same constant for every instance, whatever Result holds.
        return 902241;
    }
}
