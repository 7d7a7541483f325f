/*
 * Carries one int buff id as the whole body, with no bean, unlike the start message that sends a
 * full BuffInfo.
 */
using System.IO;

/// <summary>
/// Id of a global buff that stopped. Id 911242.
/// </summary>
public class ResBuffStopMessage : Message
{
    private int _buffId;

    public ResBuffStopMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _buffId);
    }

    public override void Deserialize(Stream stream)
    {
        _buffId = SerializeUtils.ReadInt(stream);
    }

    public int BuffId
    {
        get { return _buffId; }
        set { _buffId = value; }
    }

    public override int GetId()
    {
        // The same constant for every instance, whatever BuffId holds.
        return 911242;
    }
}
