/*
 * Carries a list of LevelRecord as a short count and then one bean per record. Serialize writes in
 * list order and Deserialize rebuilds a new list in that same order.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The records of the levels passed. Id 102140.
/// </summary>
public class ResAllLevelRecordMessage : Message
{
    private List<LevelRecord> _levelRecord = new List<LevelRecord>();

    public ResAllLevelRecordMessage() { }

    public override void Serialize(Stream stream)
    {
        // The count is narrowed to short, so the list must hold at most 32767 records for the
        // count to match the beans written after it.
        SerializeUtils.WriteShort(stream, (short)_levelRecord.Count);
        for (int i = 0; i < _levelRecord.Count; i++)
        {
            SerializeUtils.WriteBean(stream, _levelRecord[i]);
        }
    }

    public override void Deserialize(Stream stream)
    {
        _levelRecord = new List<LevelRecord>();
        // A zero or negative count leaves the new list empty.
        short levelRecordCount = SerializeUtils.ReadShort(stream);
        for (int i = 0; i < levelRecordCount; i++)
        {
            _levelRecord.Add(SerializeUtils.ReadBean<LevelRecord>(stream));
        }
    }

    /// <summary>
    /// Returns the live list rather than a copy.
    /// </summary>
    public List<LevelRecord> GetLevelRecord()
    {
        return _levelRecord;
    }

    public override int GetId()
    {
        return 102140;
    }
}
