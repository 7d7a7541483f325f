using System.IO;

/// <summary>
/// Tells that the special shop closed; it has no body. Id 912242.
/// </summary>
public class ResCloseSpecialShopMessage : Message
{
    public ResCloseSpecialShopMessage() { }

    public override void Serialize(Stream stream)
    {
    }

    public override void Deserialize(Stream stream)
    {
    }

    public override int GetId()
    {
        return 912242;
    }
}
