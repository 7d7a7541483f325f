using System.IO;

/// <summary>
/// Asks for the player's health after its recovery countdown; no body; answered by
/// ResPlayerHealthRecoverMessage. Id 917182.
/// </summary>
public class ReqPlayerHealthRecoverMessage : Message
{
    public ReqPlayerHealthRecoverMessage() { }

    public override void Serialize(Stream stream)
    {
    }

    public override void Deserialize(Stream stream)
    {
    }

    public override int GetId()
    {
        return 917182;
    }
}
