using System.IO;

/// <summary>
/// Tells that every gang application was removed; it has no body. Id 909242.
/// </summary>
public class ResDelAllGangApplysMessage : Message
{
    public ResDelAllGangApplysMessage() { }

    public override void Serialize(Stream stream)
    {
    }

    public override void Deserialize(Stream stream)
    {
    }

    public override int GetId()
    {
        return 909242;
    }
}
