/*
 * Carries one int, the total win count, as the whole body, written and read with no other fields.
 */
using System.IO;

/// <summary>
/// The player's total count of arena wins. Id 209145.
/// </summary>
public class ResArenaTotalWinCountMessage : Message
{
    private int _count;

    public ResArenaTotalWinCountMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _count);
    }

    public override void Deserialize(Stream stream)
    {
        _count = SerializeUtils.ReadInt(stream);
    }

    public int Count
    {
        get { return _count; }
        set { _count = value; }
    }

    public override int GetId()
    {
        // The same constant for every instance, whatever Count holds.
        return 209145;
    }
}
