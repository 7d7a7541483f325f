/*
 * Wraps one LevelRecord bean, written and read as a single bean with no count.
 */
using System.IO;

/// <summary>
/// One changed level record.
/// </summary>
public class ResSingleLevelRecordMessage : Message {

    /// <summary>
    /// Begins as a new bean; each Deserialize replaces it, so an earlier reference from the getter
    /// does not see the new record.
    /// </summary>
    private LevelRecord _levelRecord = new LevelRecord();

    public ResSingleLevelRecordMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteBean(stream, _levelRecord);
    }

    public override void Deserialize(Stream stream) {
        _levelRecord = SerializeUtils.ReadBean<LevelRecord>(stream);
    }

    public LevelRecord LevelRecord {
        get {
            return this._levelRecord;
        }
        set {
            this._levelRecord = value;
        }
    }

    public override int GetId () {
        return 102230;
    }
}
