using System.IO;

/// <summary>
/// Levels up the soul skeleton; answered by ResSoulSkeletonLevelUpMessage.
/// </summary>
public class ReqSoulSkeletonLevelUpMessage : Message {

    public ReqSoulSkeletonLevelUpMessage()
    {
    }

    public override void Serialize(Stream stream) {
    }

    public override void Deserialize(Stream stream) {
    }

    public override int GetId () {
        return 962105;
    }
}
