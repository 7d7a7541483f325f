/*
 * Sends a private chat as the target name, the type int and the content, with the int between the
 * two strings. Deserialize reads the same three in the same order, so the two strings never trade
 * places on the wire.
 */
using System.IO;

/// <summary>
/// A whisper to the named player; Type is a ChatContentType.
/// </summary>
public class ReqSendPrivateChatMessage : Message {

    /// <summary>
    /// The receiver is picked by player name, not by a numeric id.
    /// </summary>
    private string _toPlayerName;
    private int _type;
    private string _content;

    public ReqSendPrivateChatMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteString(stream, _toPlayerName);
        SerializeUtils.WriteInt(stream, _type);
        SerializeUtils.WriteString(stream, _content);
    }

    public override void Deserialize(Stream stream) {
        _toPlayerName = SerializeUtils.ReadString(stream);
        _type = SerializeUtils.ReadInt(stream);
        _content = SerializeUtils.ReadString(stream);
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

    /// <summary>
    /// Written last, after the type, and passed through unchanged.
    /// </summary>
    public string Content {
        get {
            return this._content;
        }
        set {
            this._content = value;
        }
    }

    public override int GetId () {
        return 961101;
    }
}
