/*
 * Carries a list of strings as a short count followed by each string in order. Deserialize reads
 * the count, then that many strings, into a new list.
 */
using System.IO;
using System.Collections.Generic;

/// <summary>
/// The server's announcement texts.
/// </summary>
public class ResServerAnnouncementsMessage : Message {

    private List<string> _contents = new List<string>();

    public ResServerAnnouncementsMessage()
    {
    }

    public override void Serialize(Stream stream) {
        // If SetContents was given null, the Count access here throws before anything is written;
        // the count also must fit in a short.
        SerializeUtils.WriteShort(stream, (short)_contents.Count);
        for (int i = 0; i < _contents.Count; i ++) {
            SerializeUtils.WriteString(stream, _contents[i]);
        }
    }

    public override void Deserialize(Stream stream) {
        _contents = new List<string>();
        int _contentsLength = (int) SerializeUtils.ReadShort(stream);
        for (int i = 0; i < _contentsLength; i ++) {
            _contents.Add(SerializeUtils.ReadString(stream));
        }
    }

    public List<string> GetContents () {
        return this._contents;
    }
    /// <summary>
    /// Keeps the caller's list itself, not a copy, so later edits by the caller show up in the next
    /// Serialize.
    /// </summary>
    public void SetContents (List<string> contents) {
        this._contents = contents;
    }

    public override int GetId () {
        return 961203;
    }
}
