using System.IO;

/// <summary>
/// Asks to start the soul trial over from its first level; no body. Id 913181.
/// </summary>
public class ReqRestartSoulTrialMessage : Message
{
    public ReqRestartSoulTrialMessage() { }

    public override void Serialize(Stream stream)
    {
    }

    public override void Deserialize(Stream stream)
    {
    }

    public override int GetId()
    {
        return 913181;
    }
}
