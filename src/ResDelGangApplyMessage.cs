/*
 * Wraps a single player id, written and read with the long helpers rather than the int ones, so
 * the id keeps its full 64-bit range on both sides.
 */
using System.IO;

/// <summary>
/// Removes one applicant from the gang's list. Id 909243.
/// </summary>
public class ResDelGangApplyMessage : Message
{
    private long _playerId;

    public ResDelGangApplyMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteLong(stream, _playerId);
    }

    public override void Deserialize(Stream stream)
    {
        _playerId = SerializeUtils.ReadLong(stream);
    }

    public long PlayerId
    {
        get { return _playerId; }
        set { _playerId = value; }
    }

    public override int GetId()
    {
        return 909243;
    }
}
