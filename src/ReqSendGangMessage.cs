/*
 * Writes the chat type int before the content string, and Deserialize reads them in that order.
 * The reading side takes the int first, so the two writes cannot trade places.
 */
using System.IO;

/// <summary>
/// A chat line to the guild channel; Type is a ChatContentType.
/// </summary>
public class ReqSendGangMessage : Message {

    private int _type;
    private string _content;

    public ReqSendGangMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteInt(stream, _type);
        SerializeUtils.WriteString(stream, _content);
    }

    public override void Deserialize(Stream stream) {
        _type = SerializeUtils.ReadInt(stream);
        _content = SerializeUtils.ReadString(stream);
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
    /// The text goes out unchanged; no length limit or filtering is applied here.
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
        return 961100;
    }
}
