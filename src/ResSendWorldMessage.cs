/*
 * Carries one chat line for everyone: the sender's long id, name, character id and stage level,
 * followed by an int type code and the text. Serialize writes the six fields in declaration order
 * and Deserialize reads them in that same order. The layout matches the guild chat message field
 * for field, but each type reports its own id through GetId.
 */
using System.IO;

/// <summary>
/// A world chat line, sent to everyone including the sender.
/// </summary>
public class ResSendWorldMessage : Message {

    private long _playerId;
    /// <summary>
    /// Both string fields stay null until a setter or Deserialize assigns them.
    /// </summary>
    private string _playerName;
    private int _charId;
    private int _stageLevel;
    /// <summary>
    /// A raw int code carried as received; nothing here limits its values.
    /// </summary>
    private int _type;
    private string _content;

    public ResSendWorldMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteLong(stream, _playerId);
        SerializeUtils.WriteString(stream, _playerName);
        SerializeUtils.WriteInt(stream, _charId);
        SerializeUtils.WriteInt(stream, _stageLevel);
        SerializeUtils.WriteInt(stream, _type);
        SerializeUtils.WriteString(stream, _content);
    }

    public override void Deserialize(Stream stream) {
        // Any change to this order must be made in Serialize too, or each later field gets another
        // field's bytes.
        _playerId = SerializeUtils.ReadLong(stream);
        _playerName = SerializeUtils.ReadString(stream);
        _charId = SerializeUtils.ReadInt(stream);
        _stageLevel = SerializeUtils.ReadInt(stream);
        _type = SerializeUtils.ReadInt(stream);
        _content = SerializeUtils.ReadString(stream);
    }

    public long PlayerId {
        get {
            return this._playerId;
        }
        set {
            this._playerId = value;
        }
    }

    public string PlayerName {
        get {
            return this._playerName;
        }
        set {
            this._playerName = value;
        }
    }

    public int CharId {
        get {
            return this._charId;
        }
        set {
            this._charId = value;
        }
    }

    public int StageLevel {
        get {
            return this._stageLevel;
        }
        set {
            this._stageLevel = value;
        }
    }

    public int Type {
        get {
            return this._type;
        }
        set {
            this._type = value;
        }
    }

    public string Content {
        get {
            return this._content;
        }
        set {
            this._content = value;
        }
    }

    public override int GetId () {
        return 961202;
    }
}
