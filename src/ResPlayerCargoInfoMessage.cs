/*
 * Packs four values in a fixed order: a long player id, then three ints for the success code, the
 * robbed count and the items left. Deserialize reads them in the same order, which both sides must
 * keep.
 */
using System.IO;

/// <summary>
/// The result of checking or robbing the cargo of PlayerId (IsSuccess is a RobCargo), with its robbed
/// count and items left. Id 810182.
/// </summary>
public class ResPlayerCargoInfoMessage : Message
{
    /// <summary>
    /// This is a long, unlike the int fields after it, so the reader must consume it with ReadLong
    /// before the three ReadInt calls.
    /// </summary>
    private long _playerId;

    /// <summary>
    /// An int code rather than a bool; the message stores it without checking its range.
    /// </summary>
    private int _isSuccess;

    private int _robNumber;

    private int _itemCount;

    public ResPlayerCargoInfoMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteLong(stream, _playerId);
        SerializeUtils.WriteInt(stream, _isSuccess);
        SerializeUtils.WriteInt(stream, _robNumber);
        SerializeUtils.WriteInt(stream, _itemCount);
    }

    public override void Deserialize(Stream stream)
    {
        _playerId = SerializeUtils.ReadLong(stream);
        _isSuccess = SerializeUtils.ReadInt(stream);
        _robNumber = SerializeUtils.ReadInt(stream);
        _itemCount = SerializeUtils.ReadInt(stream);
    }

    public long PlayerId
    {
        get { return _playerId; }
        set { _playerId = value; }
    }

    public int IsSuccess
    {
        get { return _isSuccess; }
        set { _isSuccess = value; }
    }

    public int RobNumber
    {
        get { return _robNumber; }
        set { _robNumber = value; }
    }

    public int ItemCount
    {
        get { return _itemCount; }
        set { _itemCount = value; }
    }

    public override int GetId()
    {
        return 810182;
    }
}
