/*
 * Reports one attribute change as two ints, the id and then the value. The pair is written and
 * read in that fixed order, and nothing here ties the id to a range of values.
 */
using System.IO;

/// <summary>
/// One player attribute changed: AttrbuteId is a PlayerAttributeType, AttrbuteValue its new value. Id
/// 917283.
/// </summary>
public class ResPlayerAttrChangeMessage : Message
{
    private int _attrbuteId;

    private int _attrbuteValue;

    public ResPlayerAttrChangeMessage() { }

    public override void Serialize(Stream stream)
    {
        // The id goes first; swapping these two writes without swapping the reads would hand the
        // receiver the value as the id.
        SerializeUtils.WriteInt(stream, _attrbuteId);
        SerializeUtils.WriteInt(stream, _attrbuteValue);
    }

    public override void Deserialize(Stream stream)
    {
        _attrbuteId = SerializeUtils.ReadInt(stream);
        _attrbuteValue = SerializeUtils.ReadInt(stream);
    }

    public int AttrbuteId
    {
        get { return _attrbuteId; }
        set { _attrbuteId = value; }
    }

    public int AttrbuteValue
    {
        get { return _attrbuteValue; }
        set { _attrbuteValue = value; }
    }

    public override int GetId()
    {
        return 917283;
    }
}
