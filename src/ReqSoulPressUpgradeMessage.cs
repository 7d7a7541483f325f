using System.IO;

/// <summary>
/// Upgrades the soul press one stage; answered by ResSoulPressUpgradeMessage.
/// </summary>
public class ReqSoulPressUpgradeMessage : Message {

    public ReqSoulPressUpgradeMessage()
    {
    }

    public override void Serialize(Stream stream) {
    }

    public override void Deserialize(Stream stream) {
    }

    public override int GetId () {
        return 962101;
    }
}
