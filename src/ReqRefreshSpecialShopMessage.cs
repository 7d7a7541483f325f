using System.IO;

/// <summary>
/// Asks to refresh the special shop's goods; no body. Id 912183.
/// </summary>
public class ReqRefreshSpecialShopMessage : Message
{
    public ReqRefreshSpecialShopMessage() { }

    public override void Serialize(Stream stream)
    {
    }

    public override void Deserialize(Stream stream)
    {
    }

    public override int GetId()
    {
        return 912183;
    }
}
