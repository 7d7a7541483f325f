/*
 * Sends a world chat as the type int, the content string and then a counted list of format
 * parameter strings. Deserialize reads the same order back and always builds a new parameter list.
 */
using System.IO;
using System.Collections.Generic;

/// <summary>
/// A chat line to the world channel; Type is a ChatContentType, FormatParams fill a formatted text.
/// </summary>
public class ReqSendWorldMessage : Message {

    private int _type;
    private string _content;
    /// <summary>
    /// Starts empty, so a message with no parameters still writes a count of 0 instead of throwing.
    /// </summary>
    private List<string> _formatParams = new List<string>();

    public ReqSendWorldMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteInt(stream, _type);
        SerializeUtils.WriteString(stream, _content);
        // The count goes out as a short ahead of the strings; for example, ["a", "b"] is written
        // as 2, "a", "b".
        SerializeUtils.WriteShort(stream, (short)_formatParams.Count);
        for (int i = 0; i < _formatParams.Count; i ++) {
            SerializeUtils.WriteString(stream, _formatParams[i]);
        }
    }

    public override void Deserialize(Stream stream) {
        _type = SerializeUtils.ReadInt(stream);
        _content = SerializeUtils.ReadString(stream);
        // A new list is made so a list given through SetFormatParams is not filled by reading.
        _formatParams = new List<string>();
        int _formatParamsLength = (int) SerializeUtils.ReadShort(stream);
        for (int i = 0; i < _formatParamsLength; i ++) {
            _formatParams.Add(SerializeUtils.ReadString(stream));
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

    /// <summary>
    /// Returns the live list, so adding to it changes what Serialize will write.
    /// </summary>
    public List<string> GetFormatParams () {
        return this._formatParams;
    }
    /// <summary>
    /// Stores the reference as given; null makes Serialize throw on Count.
    /// </summary>
    public void SetFormatParams (List<string> formatParams) {
        this._formatParams = formatParams;
    }

    public override int GetId () {
        return 961102;
    }
}
