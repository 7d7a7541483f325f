/*
 * Carries one int state, written and read with the int helpers. Any value, not only 0 or 1, passes
 * through unchanged.
 */
using System.IO;

/// <summary>
/// Whether today's free privilege card is used (1). Id 912245.
/// </summary>
public class ResFreePrivilegeStateMessage : Message
{
    private int _used;

    public ResFreePrivilegeStateMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _used);
    }

    public override void Deserialize(Stream stream)
    {
        _used = SerializeUtils.ReadInt(stream);
    }

    public int Used
    {
        get { return _used; }
        set { _used = value; }
    }

    public override int GetId()
    {
        return 912245;
    }
}
