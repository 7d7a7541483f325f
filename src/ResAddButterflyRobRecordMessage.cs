/*
 * Wraps one ButterflyRobRecord bean, written and read as the whole body. The field starts as a new
 * object, so a message built without setting it still serializes.
 */
using System.IO;

/// <summary>
/// Pushes one new butterfly rob record. Id 902240.
/// </summary>
public class ResAddButterflyRobRecordMessage : Message
{
    private ButterflyRobRecord _butterflyRobRecord = new ButterflyRobRecord();

    public ResAddButterflyRobRecordMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteBean(stream, _butterflyRobRecord);
    }

    public override void Deserialize(Stream stream)
    {
        // Assigns the bean read from the stream, replacing the initial object rather than updating
        // it.
        _butterflyRobRecord = SerializeUtils.ReadBean<ButterflyRobRecord>(stream);
    }

    public ButterflyRobRecord ButterflyRobRecord
    {
        get { return _butterflyRobRecord; }
        set { _butterflyRobRecord = value; }
    }

    public override int GetId()
    {
        return 902240;
    }
}
