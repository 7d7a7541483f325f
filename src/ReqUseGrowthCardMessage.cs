/*
 * Carries one card id as the whole message body: Serialize writes it as an int and Deserialize
 * reads it back into the same field.
 */
using System.IO;

/// <summary>
/// Uses a growth card; answered by ResUseGrowthCardMessage.
/// </summary>
public class ReqUseGrowthCardMessage : Message {

    private int _cardId;

    public ReqUseGrowthCardMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteInt(stream, _cardId);
    }

    public override void Deserialize(Stream stream) {
        _cardId = SerializeUtils.ReadInt(stream);
    }

    public int CardId {
        get {
            return this._cardId;
        }
        set {
            this._cardId = value;
        }
    }

    public override int GetId () {
        // The same constant for every instance; it does not depend on CardId.
        return 972103;
    }
}
