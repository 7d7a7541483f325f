/*
 * Carries a single int result code as the whole body; Deserialize overwrites Msg with whatever int
 * is read.
 */
using System.IO;

/// <summary>
/// Reply to ReqBeginDiscoveryMessage: Msg 0 is success. Id 907240.
/// </summary>
public class ResBeginDiscoveryMessage : Message
{
    private int _msg;

    public ResBeginDiscoveryMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _msg);
    }

    public override void Deserialize(Stream stream)
    {
        _msg = SerializeUtils.ReadInt(stream);
    }

    public int Msg
    {
        get { return _msg; }
        set { _msg = value; }
    }

    public override int GetId()
    {
        // The same constant for every instance, whatever Msg holds.
        return 907240;
    }
}
