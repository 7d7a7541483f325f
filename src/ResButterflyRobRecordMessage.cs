/*
 * Carries a list of ButterflyRobRecord beans, unlike the add message above that carries a single
 * record. The list is sent as a short count followed by one bean per record, in list order.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The butterfly rob records. Id 902246.
/// </summary>
public class ResButterflyRobRecordMessage : Message
{
    private List<ButterflyRobRecord> _butterflyRobRecord = new List<ButterflyRobRecord>();

    public ResButterflyRobRecordMessage() { }

    public override void Serialize(Stream stream)
    {
        // The count is narrowed to short, so at most 32767 records keep the count in step with the
        // beans written after it.
        SerializeUtils.WriteShort(stream, (short)_butterflyRobRecord.Count);
        for (int i = 0; i < _butterflyRobRecord.Count; i++)
        {
            SerializeUtils.WriteBean(stream, _butterflyRobRecord[i]);
        }
    }

    public override void Deserialize(Stream stream)
    {
        // Built anew on each read, so a list taken earlier from GetButterflyRobRecord is not
        // cleared.
        _butterflyRobRecord = new List<ButterflyRobRecord>();
        // A zero or negative count leaves the list empty.
        short butterflyRobRecordCount = SerializeUtils.ReadShort(stream);
        for (int i = 0; i < butterflyRobRecordCount; i++)
        {
            _butterflyRobRecord.Add(SerializeUtils.ReadBean<ButterflyRobRecord>(stream));
        }
    }

    /// <summary>
    /// Returns the live list rather than a copy.
    /// </summary>
    public List<ButterflyRobRecord> GetButterflyRobRecord()
    {
        return _butterflyRobRecord;
    }

    public override int GetId()
    {
        return 902246;
    }
}
