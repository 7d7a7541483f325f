using System.IO;

/// <summary>
/// Asks for the special rewards won on the server; no body. Id 914140.
/// </summary>
public class ReqDownSpecialRewardInfoMessage : Message
{
    public ReqDownSpecialRewardInfoMessage() { }

    public override void Serialize(Stream stream)
    {
    }

    public override void Deserialize(Stream stream)
    {
    }

    public override int GetId()
    {
        return 914140;
    }
}
