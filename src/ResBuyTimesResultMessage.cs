/*
 * Wraps a single int result code that Serialize writes and Deserialize reads back, so both ends
 * need only agree on the id GetId returns.
 */
using System.IO;

/// <summary>
/// Reply to ReqBuyTrialTimesMessage: Result 0 is success. Id 913240.
/// </summary>
public class ResBuyTimesResultMessage : Message
{
    private int _result;

    public ResBuyTimesResultMessage() { }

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
        return 913240;
    }
}
