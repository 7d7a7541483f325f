/*
 * Carries a private chat line as eleven fields. These are the sender's long id and name, five int
 * stats about the sender, then the receiver's long id and name, an int type code and the text.
 * Serialize and Deserialize walk these in one fixed order, so all the receiver fields sit after
 * all the sender fields on the wire. Only the sender brings stats; the receiver is known by id and
 * name alone.
 */
using System.IO;

/// <summary>
/// A whisper, sent to both the sender and the receiver.
/// </summary>
public class ResSendPrivateChatMessage : Message {

    private long _fromPlayerId;
    private string _fromPlayerName;
    private int _fromCharId;
    private int _fromStageLevel;
    private int _fromGrowthLevel;
    private int _fromLevel;
    /// <summary>
    /// A plain int with no range enforced here.
    /// </summary>
    private int _fromVIP;
    /// <summary>
    /// The receiver fields start here; like the sender's id, this one is a long rather than an int.
    /// </summary>
    private long _toPlayerId;
    private string _toPlayerName;
    /// <summary>
    /// An int code placed just before the content; this class gives its values no meaning and
    /// checks none.
    /// </summary>
    private int _type;
    private string _content;

    public ResSendPrivateChatMessage()
    {
    }

    public override void Serialize(Stream stream) {
        // The sender block goes first: id, name, then character, stage, growth, level and VIP, in
        // that order.
        SerializeUtils.WriteLong(stream, _fromPlayerId);
        SerializeUtils.WriteString(stream, _fromPlayerName);
        SerializeUtils.WriteInt(stream, _fromCharId);
        SerializeUtils.WriteInt(stream, _fromStageLevel);
        SerializeUtils.WriteInt(stream, _fromGrowthLevel);
        SerializeUtils.WriteInt(stream, _fromLevel);
        SerializeUtils.WriteInt(stream, _fromVIP);
        // The receiver block follows the sender block; moving it earlier would shift every sender
        // stat when the message is read.
        SerializeUtils.WriteLong(stream, _toPlayerId);
        SerializeUtils.WriteString(stream, _toPlayerName);
        SerializeUtils.WriteInt(stream, _type);
        SerializeUtils.WriteString(stream, _content);
    }

    public override void Deserialize(Stream stream) {
        // Must mirror Serialize read for read, so a new field has to be inserted at the same point
        // in both methods.
        _fromPlayerId = SerializeUtils.ReadLong(stream);
        _fromPlayerName = SerializeUtils.ReadString(stream);
        _fromCharId = SerializeUtils.ReadInt(stream);
        _fromStageLevel = SerializeUtils.ReadInt(stream);
        _fromGrowthLevel = SerializeUtils.ReadInt(stream);
        _fromLevel = SerializeUtils.ReadInt(stream);
        _fromVIP = SerializeUtils.ReadInt(stream);
        _toPlayerId = SerializeUtils.ReadLong(stream);
        _toPlayerName = SerializeUtils.ReadString(stream);
        // The type and content are read last, after both player blocks.
        _type = SerializeUtils.ReadInt(stream);
        _content = SerializeUtils.ReadString(stream);
    }

    public long FromPlayerId {
        get {
            return this._fromPlayerId;
        }
        set {
            this._fromPlayerId = value;
        }
    }

    public string FromPlayerName {
        get {
            return this._fromPlayerName;
        }
        set {
            this._fromPlayerName = value;
        }
    }

    public int FromCharId {
        get {
            return this._fromCharId;
        }
        set {
            this._fromCharId = value;
        }
    }

    public int FromStageLevel {
        get {
            return this._fromStageLevel;
        }
        set {
            this._fromStageLevel = value;
        }
    }

    public int FromGrowthLevel {
        get {
            return this._fromGrowthLevel;
        }
        set {
            this._fromGrowthLevel = value;
        }
    }

    public int FromLevel {
        get {
            return this._fromLevel;
        }
        set {
            this._fromLevel = value;
        }
    }

    public int FromVIP {
        get {
            return this._fromVIP;
        }
        set {
            this._fromVIP = value;
        }
    }

    public long ToPlayerId {
        get {
            return this._toPlayerId;
        }
        set {
            this._toPlayerId = value;
        }
    }

    public string ToPlayerName {
        get {
            return this._toPlayerName;
        }
        set {
            this._toPlayerName = value;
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
        return 961201;
    }
}
