using System.IO;

/// <summary>
/// Asks for the special shop; answered by ResSpecialShopInfoMessage.
/// </summary>
public class ReqSpecialShopInfoMessage : Message {

    public ReqSpecialShopInfoMessage()
    {
    }

    public override void Serialize(Stream stream) {
    }

    public override void Deserialize(Stream stream) {
    }

    public override int GetId () {
        return 970101;
    }
}
