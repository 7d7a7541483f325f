using System.IO;

/// <summary>
/// Levels up every equipment that can be; no body. Id 908140.
/// </summary>
public class ReqAllEquipLevelUpMessage : Message
{
    public ReqAllEquipLevelUpMessage() { }

    public override void Serialize(Stream stream)
    {
    }

    public override void Deserialize(Stream stream)
    {
    }

    public override int GetId()
    {
        return 908140;
    }
}
