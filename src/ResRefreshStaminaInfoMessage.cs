using System.IO;

/// <summary>
/// Tells that the free stamina times were reset (a new day); no body. Id 917289.
/// </summary>
public class ResRefreshStaminaInfoMessage : Message
{
    public ResRefreshStaminaInfoMessage() { }

    public override void Serialize(Stream stream)
    {
    }

    public override void Deserialize(Stream stream)
    {
    }

    public override int GetId()
    {
        return 917289;
    }
}
