/*
 * Writes two ints, Day then MaxDay, and reads them in that order. Nothing here checks that Day
 * stays at or below MaxDay.
 */
using System.IO;

/// <summary>
/// The current and the longest run of login days. Id 910240.
/// </summary>
public class ResContinuousLoginMessage : Message
{
    private int _day;

    private int _maxDay;

    public ResContinuousLoginMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _day);
        SerializeUtils.WriteInt(stream, _maxDay);
    }

    public override void Deserialize(Stream stream)
    {
        _day = SerializeUtils.ReadInt(stream);
        // MaxDay is read second because Serialize wrote it second, and the stream carries no field
        // names to match by.
        _maxDay = SerializeUtils.ReadInt(stream);
    }

    public int Day
    {
        get { return _day; }
        set { _day = value; }
    }

    public int MaxDay
    {
        get { return _maxDay; }
        set { _maxDay = value; }
    }

    public override int GetId()
    {
        return 910240;
    }
}
