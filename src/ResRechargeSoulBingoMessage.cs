/*
 * Three ints (draw count, current multiple and highest multiple), written and read in that order
 * with no range checks.
 */
using System.IO;

/// <summary>
/// The soul bingo state: draws made, and the current and highest multiple in ten-thousandths. Id
/// 912281.
/// </summary>
public class ResRechargeSoulBingoMessage : Message
{
    private int _count;

    /// <summary>
    /// A multiple in ten-thousandths; for example, 15000 means 1.5 times.
    /// </summary>
    private int _curMultiple;

    /// <summary>
    /// Stored independently of _curMultiple; nothing here keeps it at least as large as the current
    /// value.
    /// </summary>
    private int _maxMultiple;

    public ResRechargeSoulBingoMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _count);
        SerializeUtils.WriteInt(stream, _curMultiple);
        SerializeUtils.WriteInt(stream, _maxMultiple);
    }

    public override void Deserialize(Stream stream)
    {
        // The order matches Serialize: the count is read first, then both multiples.
        _count = SerializeUtils.ReadInt(stream);
        _curMultiple = SerializeUtils.ReadInt(stream);
        _maxMultiple = SerializeUtils.ReadInt(stream);
    }

    public int Count
    {
        get { return _count; }
        set { _count = value; }
    }

    public int CurMultiple
    {
        get { return _curMultiple; }
        set { _curMultiple = value; }
    }

    public int MaxMultiple
    {
        get { return _maxMultiple; }
        set { _maxMultiple = value; }
    }

    public override int GetId()
    {
        return 912281;
    }
}
