using System.IO;

/// <summary>
/// Strengthens the death power as far as the stars allow; no body. Id 905140.
/// </summary>
public class ReqFastStrengthenDeathpowerMessage : Message
{
    public ReqFastStrengthenDeathpowerMessage() { }

    public override void Serialize(Stream stream)
    {
    }

    public override void Deserialize(Stream stream)
    {
    }

    public override int GetId()
    {
        return 905140;
    }
}
