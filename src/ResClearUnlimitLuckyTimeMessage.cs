/*
 * Wraps one int of seconds, written and read as the message's single field.
 */
using System.IO;

/// <summary>
/// Seconds of the unlimit lucky time. Id 914240.
/// </summary>
public class ResClearUnlimitLuckyTimeMessage : Message
{
    private int _seconds;

    public ResClearUnlimitLuckyTimeMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _seconds);
    }

    public override void Deserialize(Stream stream)
    {
        // The read value replaces whatever Seconds held before.
        _seconds = SerializeUtils.ReadInt(stream);
    }

    public int Seconds
    {
        get { return _seconds; }
        set { _seconds = value; }
    }

    public override int GetId()
    {
        return 914240;
    }
}
