using System.IO;

/// <summary>
/// Asks for a soul bingo draw that sets the recharge bonus multiple; no body; answered by
/// ResRechargeSoulBingoMessage. Id 912180.
/// </summary>
public class ReqRechargeSoulBingoMessage : Message
{
    public ReqRechargeSoulBingoMessage() { }

    public override void Serialize(Stream stream)
    {
    }

    public override void Deserialize(Stream stream)
    {
    }

    public override int GetId()
    {
        return 912180;
    }
}
