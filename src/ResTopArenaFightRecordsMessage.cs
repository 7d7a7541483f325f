/*
 * Sends the player's top arena fight records as a short count followed by one TopArenaFightRecord
 * bean per entry, and Deserialize reads them back in that order into a new list.
 */
using System.IO;
using System.Collections.Generic;

/// <summary>
/// The player's top arena fight records.
/// </summary>
public class ResTopArenaFightRecordsMessage : Message {

    private List<TopArenaFightRecord> _fightRecords = new List<TopArenaFightRecord>();

    public ResTopArenaFightRecordsMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteShort(stream, (short)_fightRecords.Count);
        for (int i = 0; i < _fightRecords.Count; i ++) {
            SerializeUtils.WriteBean(stream, _fightRecords[i]);
        }
    }

    public override void Deserialize(Stream stream) {
        _fightRecords = new List<TopArenaFightRecord>();
        // A count of zero, or a negative one, skips the loop and leaves the list empty.
        int _fightRecordsLength = (int) SerializeUtils.ReadShort(stream);
        for (int i = 0; i < _fightRecordsLength; i ++) {
            _fightRecords.Add(SerializeUtils.ReadBean<TopArenaFightRecord>(stream));
        }
    }

    public List<TopArenaFightRecord> GetFightRecords () {
        return this._fightRecords;
    }
    /// <summary>
    /// Stores the given list itself, and a null here makes Serialize fail when it reads Count.
    /// </summary>
    public void SetFightRecords (List<TopArenaFightRecord> fightRecords) {
        this._fightRecords = fightRecords;
    }

    public override int GetId () {
        return 964201;
    }
}
