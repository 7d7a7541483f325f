/*
 * Sends board cell indexes as a short count followed by one int each, and Deserialize rebuilds a
 * new list from that layout. For example, indexes [12, 13] go out as 2, 12, 13.
 */
using System.IO;
using System.Collections.Generic;

/// <summary>
/// Asks whether the swapped board cells clear; answered by ResSwapResultMessage.
/// </summary>
public class ReqSwapMessage : Message {

    private List<int> _indexList = new List<int>();

    public ReqSwapMessage()
    {
    }

    public override void Serialize(Stream stream) {
        // The count comes first so the reader knows how many ints to take.
        SerializeUtils.WriteShort(stream, (short)_indexList.Count);
        for (int i = 0; i < _indexList.Count; i ++) {
            SerializeUtils.WriteInt(stream, _indexList[i]);
        }
    }

    public override void Deserialize(Stream stream) {
        // A new list, so one given to SetIndexList is not filled by reading.
        _indexList = new List<int>();
        int _indexListLength = (int) SerializeUtils.ReadShort(stream);
        for (int i = 0; i < _indexListLength; i ++) {
            _indexList.Add(SerializeUtils.ReadInt(stream));
        }
    }

    public List<int> GetIndexList () {
        return this._indexList;
    }
    /// <summary>
    /// Keeps the caller's list, not a copy; null makes Serialize throw.
    /// </summary>
    public void SetIndexList (List<int> indexList) {
        this._indexList = indexList;
    }

    public override int GetId () {
        return 972101;
    }
}
