/*
 * Two ints, the id Sid and then the state code, sent and read in that order.
 */
using System.IO;

/// <summary>
/// Reply to ReqReceiveStaminaMessage: State 0 means the stamina of Sid was received. Id 917288.
/// </summary>
public class ResReceiveStaminaMessage : Message
{
    /// <summary>
    /// Written before _state, and both read and write keep that order, so swapping only one side
    /// would exchange the two values.
    /// </summary>
    private int _sid;

    private int _state;

    public ResReceiveStaminaMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _sid);
        SerializeUtils.WriteInt(stream, _state);
    }

    public override void Deserialize(Stream stream)
    {
        _sid = SerializeUtils.ReadInt(stream);
        _state = SerializeUtils.ReadInt(stream);
    }

    public int Sid
    {
        get { return _sid; }
        set { _sid = value; }
    }

    public int State
    {
        get { return _state; }
        set { _state = value; }
    }

    public override int GetId()
    {
        return 917288;
    }
}
