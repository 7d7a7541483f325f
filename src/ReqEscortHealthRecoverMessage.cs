using System.IO;

/// <summary>
/// Buys escort health back; no body. Id 810143.
/// </summary>
public class ReqEscortHealthRecoverMessage : Message
{
    public ReqEscortHealthRecoverMessage() { }

    public override void Serialize(Stream stream)
    {
    }

    public override void Deserialize(Stream stream)
    {
    }

    public override int GetId()
    {
        return 810143;
    }
}
