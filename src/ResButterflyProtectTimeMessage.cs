/*
 * Carries one int, the protection time in seconds, as the whole body, written and read on its own.
 */
using System.IO;

/// <summary>
/// Seconds of protection left. Id 902245.
/// </summary>
public class ResButterflyProtectTimeMessage : Message
{
    private int _protectTimeSeconds;

    public ResButterflyProtectTimeMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _protectTimeSeconds);
    }

    public override void Deserialize(Stream stream)
    {
        _protectTimeSeconds = SerializeUtils.ReadInt(stream);
    }

    public int ProtectTimeSeconds
    {
        get { return _protectTimeSeconds; }
        set { _protectTimeSeconds = value; }
    }

    public override int GetId()
    {
        // The same constant for every instance, whatever ProtectTimeSeconds holds.
        return 902245;
    }
}
