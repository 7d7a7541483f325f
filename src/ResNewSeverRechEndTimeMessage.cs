/*
 * Carries one int, the seconds the activity has left, which is written and read as the whole body.
 */
using System.IO;

/// <summary>
/// Seconds left of the new-server recharge activity. Id 912285.
/// </summary>
public class ResNewSeverRechEndTimeMessage : Message
{
    private int _restTiem;

    public ResNewSeverRechEndTimeMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _restTiem);
    }

    public override void Deserialize(Stream stream)
    {
        // The value stays exactly as received; this class does not advance the countdown.
        _restTiem = SerializeUtils.ReadInt(stream);
    }

    public int RestTiem
    {
        get { return _restTiem; }
        set { _restTiem = value; }
    }

    public override int GetId()
    {
        return 912285;
    }
}
