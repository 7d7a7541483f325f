using System.IO;

/// <summary>
/// Asks for the escort records; no body. Id 810144.
/// </summary>
public class ReqEscortRecordMessage : Message
{
    public ReqEscortRecordMessage() { }

    public override void Serialize(Stream stream)
    {
    }

    public override void Deserialize(Stream stream)
    {
    }

    public override int GetId()
    {
        return 810144;
    }
}
