/*
 * Carries one int result code, written and read as the message's only field.
 */
using System.IO;

/// <summary>
/// Reply to ReqPopExchangeMessage: Result is an ExChangeResult. Id 941281.
/// </summary>
public class ResPopExchangeMessage : Message
{
    private int _result;

    public ResPopExchangeMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _result);
    }

    public override void Deserialize(Stream stream)
    {
        // The value is stored as read; mapping it to an ExChangeResult is left to callers.
        _result = SerializeUtils.ReadInt(stream);
    }

    public int Result
    {
        get { return _result; }
        set { _result = value; }
    }

    public override int GetId()
    {
        return 941281;
    }
}
