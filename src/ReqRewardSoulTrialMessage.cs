using System.IO;

/// <summary>
/// Asks for the soul trial reward; no body; answered by ResRewardResultMessage. Id 913182.
/// </summary>
public class ReqRewardSoulTrialMessage : Message
{
    public ReqRewardSoulTrialMessage() { }

    public override void Serialize(Stream stream)
    {
    }

    public override void Deserialize(Stream stream)
    {
    }

    public override int GetId()
    {
        return 913182;
    }
}
