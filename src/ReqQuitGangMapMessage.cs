using System.IO;

/// <summary>
/// Tells the server the player left the gang map; no body. Id 909180.
/// </summary>
public class ReqQuitGangMapMessage : Message
{
    public ReqQuitGangMapMessage() { }

    public override void Serialize(Stream stream)
    {
    }

    public override void Deserialize(Stream stream)
    {
    }

    public override int GetId()
    {
        return 909180;
    }
}
