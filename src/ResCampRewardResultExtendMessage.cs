using System.IO;

/// <summary>
/// Tells that an extended camp reward failed; it has no body. Id 903243.
/// </summary>
public class ResCampRewardResultExtendMessage : Message
{
    public ResCampRewardResultExtendMessage() { }

    public override void Serialize(Stream stream)
    {
    }

    public override void Deserialize(Stream stream)
    {
    }

    public override int GetId()
    {
        return 903243;
    }
}
