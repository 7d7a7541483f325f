/*
 * Carries one int, the countdown in seconds, as the whole body; Serialize and Deserialize move
 * only that value.
 */
using System.IO;

/// <summary>
/// Seconds left until the arena settles. Id 209141.
/// </summary>
public class ResArenaCountdownMessage : Message
{
    private int _countdown;

    public ResArenaCountdownMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _countdown);
    }

    public override void Deserialize(Stream stream)
    {
        _countdown = SerializeUtils.ReadInt(stream);
    }

    public int Countdown
    {
        get { return _countdown; }
        set { _countdown = value; }
    }

    public override int GetId()
    {
        // The same constant for every instance, whatever Countdown holds.
        return 209141;
    }
}
