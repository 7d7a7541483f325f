/*
 * Carries a growth card id and its used value as two ints, card id first, written and read in that
 * order.
 */
using System.IO;

/// <summary>
/// Reply to ReqUseGrowthCardMessage with the card's used value.
/// </summary>
public class ResUseGrowthCardMessage : Message {

    private int _cardId;
    private int _usedValue;

    public ResUseGrowthCardMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteInt(stream, _cardId);
        SerializeUtils.WriteInt(stream, _usedValue);
    }

    /// <summary>
    /// No result code comes with this message; the two ints are the whole body.
    /// </summary>
    public override void Deserialize(Stream stream) {
        _cardId = SerializeUtils.ReadInt(stream);
        _usedValue = SerializeUtils.ReadInt(stream);
    }

    public int CardId {
        get {
            return this._cardId;
        }
        set {
            this._cardId = value;
        }
    }

    /// <summary>
    /// Taken as sent, with no range check.
    /// </summary>
    public int UsedValue {
        get {
            return this._usedValue;
        }
        set {
            this._usedValue = value;
        }
    }

    public override int GetId () {
        return 972204;
    }
}
