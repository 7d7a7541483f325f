/*
 * Carries one player id as the whole request body: Serialize writes it as a long and Deserialize
 * reads it back into the same field, so both directions share one single-value layout.
 */
using System.IO;

/// <summary>
/// Asks for the cargo details of one player. Id 810142.
/// </summary>
public class ReqCragoDetailMessage : Message
{
    private long _playerID;

    public ReqCragoDetailMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteLong(stream, _playerID);
    }

    public override void Deserialize(Stream stream)
    {
        _playerID = SerializeUtils.ReadLong(stream);
    }

    public long PlayerID
    {
        get { return _playerID; }
        set { _playerID = value; }
    }

    public override int GetId()
    {
        return 810142;
    }
}
