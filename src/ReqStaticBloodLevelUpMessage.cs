/*
 * Sends one character id as request 969102, whose body is that single int.
 */
using System.IO;

/// <summary>
/// Levels up the static blood of a character; answered by ResStaticBloodUpResultMessage.
/// </summary>
public class ReqStaticBloodLevelUpMessage : Message {

    private int _characterId;

    public ReqStaticBloodLevelUpMessage()
    {
    }

    public override void Serialize(Stream stream) {
        // The body holds only this int, and Deserialize reads it back in the same place.
        SerializeUtils.WriteInt(stream, _characterId);
    }

    public override void Deserialize(Stream stream) {
        _characterId = SerializeUtils.ReadInt(stream);
    }

    public int CharacterId {
        get {
            return this._characterId;
        }
        set {
            this._characterId = value;
        }
    }

    public override int GetId () {
        return 969102;
    }
}
