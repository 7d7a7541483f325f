using System.IO;

/// <summary>
/// Asks for the damage of the last world boss fight; answered by ResWorldBossFightDataMessage.
/// </summary>
public class ReqWorldBossFightDataMessage : Message {

    public ReqWorldBossFightDataMessage()
    {
    }

    public override void Serialize(Stream stream) {
    }

    public override void Deserialize(Stream stream) {
    }

    public override int GetId () {
        return 965101;
    }
}
