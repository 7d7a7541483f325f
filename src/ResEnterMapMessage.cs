using System.IO;

/// <summary>
/// Tells that the world boss map was entered; it has no body. Id 915241.
/// </summary>
public class ResEnterMapMessage : Message
{
    public ResEnterMapMessage() { }

    public override void Serialize(Stream stream)
    {
    }

    public override void Deserialize(Stream stream)
    {
    }

    public override int GetId()
    {
        return 915241;
    }
}
