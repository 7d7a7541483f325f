using System.IO;

/// <summary>
/// Upgrades every soul ability that can be; no body. Id 917140.
/// </summary>
public class ReqAllSoulAbilityUpgradeMessage : Message
{
    public ReqAllSoulAbilityUpgradeMessage() { }

    public override void Serialize(Stream stream)
    {
    }

    public override void Deserialize(Stream stream)
    {
    }

    public override int GetId()
    {
        return 917140;
    }
}
