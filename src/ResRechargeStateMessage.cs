/*
 * Holds one int flag and moves it over a stream as a single int, so Serialize and Deserialize only
 * need to agree on that one value.
 */
using System.IO;

/// <summary>
/// Whether recharging is open: State 1 means open. Id 912282.
/// </summary>
public class ResRechargeStateMessage : Message
{
    /// <summary>
    /// Starts at 0 until the setter or Deserialize fills it.
    /// </summary>
    private int _state;

    public ResRechargeStateMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _state);
    }

    public override void Deserialize(Stream stream)
    {
        _state = SerializeUtils.ReadInt(stream);
    }

    public int State
    {
        get { return _state; }
        set { _state = value; }
    }

    public override int GetId()
    {
        return 912282;
    }
}
