using System.IO;

/// <summary>
/// Asks for the player's red packet records; no body; answered by ResOpenRedPacketRecordMessage. Id
/// 942181.
/// </summary>
public class ReqOpenRedPacketRecordMessage : Message
{
    public ReqOpenRedPacketRecordMessage() { }

    public override void Serialize(Stream stream)
    {
    }

    public override void Deserialize(Stream stream)
    {
    }

    public override int GetId()
    {
        return 942181;
    }
}
