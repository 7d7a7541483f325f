using System.IO;

/// <summary>
/// Finishes the current transport at once; no body. Id 810145.
/// </summary>
public class ReqFinishTransportMessage : Message
{
    public ReqFinishTransportMessage() { }

    public override void Serialize(Stream stream)
    {
    }

    public override void Deserialize(Stream stream)
    {
    }

    public override int GetId()
    {
        return 810145;
    }
}
