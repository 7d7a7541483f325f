using System.IO;

/// <summary>
/// Asks for the items given to the player's gang wish; no body; answered by ResRewardGangPrayMessage.
/// Id 909182.
/// </summary>
public class ReqRewardGangPrayMessage : Message
{
    public ReqRewardGangPrayMessage() { }

    public override void Serialize(Stream stream)
    {
    }

    public override void Deserialize(Stream stream)
    {
    }

    public override int GetId()
    {
        return 909182;
    }
}
