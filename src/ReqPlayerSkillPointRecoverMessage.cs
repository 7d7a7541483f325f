using System.IO;

/// <summary>
/// Asks for the skill points after their recovery countdown; no body; answered by
/// ResPlayerSkillPointRecoverMessage. Id 917183.
/// </summary>
public class ReqPlayerSkillPointRecoverMessage : Message
{
    public ReqPlayerSkillPointRecoverMessage() { }

    public override void Serialize(Stream stream)
    {
    }

    public override void Deserialize(Stream stream)
    {
    }

    public override int GetId()
    {
        return 917183;
    }
}
