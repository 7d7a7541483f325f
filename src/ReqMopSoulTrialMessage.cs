using System.IO;

/// <summary>
/// Asks to sweep the soul trial up to the highest level cleared; no body; answered by
/// ResMopSoulTrialMessage. Id 913180.
/// </summary>
public class ReqMopSoulTrialMessage : Message
{
    public ReqMopSoulTrialMessage() { }

    public override void Serialize(Stream stream)
    {
    }

    public override void Deserialize(Stream stream)
    {
    }

    public override int GetId()
    {
        return 913180;
    }
}
