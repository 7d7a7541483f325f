using System.IO;

/// <summary>
/// Asks for the other players shown in the main city; answered by ResPlayerSyncMessage. No body. Id 917188.
/// </summary>
public class ReqPlayerSyncMessage : Message
{
    public ReqPlayerSyncMessage() { }

    public override void Serialize(Stream stream)
    {
    }

    public override void Deserialize(Stream stream)
    {
    }

    public override int GetId()
    {
        return 917188;
    }
}
