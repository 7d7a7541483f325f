using System.IO;

/// <summary>
/// Tells that the characters used today were reset; it has no body. Id 907241.
/// </summary>
public class ResDiscoveryCharacterRefreshMessage : Message
{
    public ResDiscoveryCharacterRefreshMessage() { }

    public override void Serialize(Stream stream)
    {
    }

    public override void Deserialize(Stream stream)
    {
    }

    public override int GetId()
    {
        return 907241;
    }
}
