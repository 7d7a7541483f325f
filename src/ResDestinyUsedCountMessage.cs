/*
 * Carries a single int counter, written and read with the int helpers. A newly built message holds
 * 0 until the counter is set or a stream is read.
 */
using System.IO;

/// <summary>
/// How many refreshes were used today. Id 906242.
/// </summary>
public class ResDestinyUsedCountMessage : Message
{
    private int _usedCount;

    public ResDestinyUsedCountMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _usedCount);
    }

    public override void Deserialize(Stream stream)
    {
        _usedCount = SerializeUtils.ReadInt(stream);
    }

    public int UsedCount
    {
        get { return _usedCount; }
        set { _usedCount = value; }
    }

    public override int GetId()
    {
        return 906242;
    }
}
