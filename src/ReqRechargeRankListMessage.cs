using System.IO;

/// <summary>
/// Asks for the recharge and spending ranks; no body; answered by ResRechargeRankListMessage. Id
/// 912182.
/// </summary>
public class ReqRechargeRankListMessage : Message
{
    public ReqRechargeRankListMessage() { }

    public override void Serialize(Stream stream)
    {
    }

    public override void Deserialize(Stream stream)
    {
    }

    public override int GetId()
    {
        return 912182;
    }
}
