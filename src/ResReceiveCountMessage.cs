/*
 * Carries two ints that Serialize and Deserialize move in one fixed order through SerializeUtils,
 * total before left, as four big-endian bytes each.
 */
using System.IO;

/// <summary>
/// How many red packets the player may still open today, of the total. Id 942282.
/// </summary>
public class ResReceiveCountMessage : Message
{
    private int _totalCount;

    private int _leftCount;

    public ResReceiveCountMessage() { }

    public override void Serialize(Stream stream)
    {
        // The body is eight bytes; swapping these two lines would make the peer read the left
        // count as the total.
        SerializeUtils.WriteInt(stream, _totalCount);
        SerializeUtils.WriteInt(stream, _leftCount);
    }

    public override void Deserialize(Stream stream)
    {
        _totalCount = SerializeUtils.ReadInt(stream);
        _leftCount = SerializeUtils.ReadInt(stream);
    }

    public int TotalCount
    {
        get { return _totalCount; }
        set { _totalCount = value; }
    }

    public int LeftCount
    {
        get { return _leftCount; }
        set { _leftCount = value; }
    }

    public override int GetId()
    {
        return 942282;
    }
}
