/*
 * Sends the fight records as a short count followed by one TopArenaFightRecord bean per entry, and
 * Deserialize reads that same order back into a fresh list.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The player's peerless fight records. Id 916283.
/// </summary>
public class ResPeerlessFightRecordsMessage : Message
{
    private List<TopArenaFightRecord> _fightRecords = new List<TopArenaFightRecord>();

    public ResPeerlessFightRecordsMessage() { }

    public override void Serialize(Stream stream)
    {
        // The count is cast to short, so the list has to stay within 32767 entries for the reader
        // to see the same number.
        SerializeUtils.WriteShort(stream, (short)_fightRecords.Count);
        for (int i = 0; i < _fightRecords.Count; i++)
        {
            SerializeUtils.WriteBean(stream, _fightRecords[i]);
        }
    }

    public override void Deserialize(Stream stream)
    {
        // A new list is built on every read, so a list obtained earlier from GetFightRecords keeps
        // the old records.
        _fightRecords = new List<TopArenaFightRecord>();
        short fightRecordsCount = SerializeUtils.ReadShort(stream);
        for (int i = 0; i < fightRecordsCount; i++)
        {
            _fightRecords.Add(SerializeUtils.ReadBean<TopArenaFightRecord>(stream));
        }
    }

    public List<TopArenaFightRecord> GetFightRecords()
    {
        return _fightRecords;
    }

    public override int GetId()
    {
        return 916283;
    }
}
