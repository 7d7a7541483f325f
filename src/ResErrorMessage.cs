/*
 * Sends two ints, the system type first and the error id second, and reads them back in that
 * order. Swapping the two would pair each error id with the wrong system type.
 */
using System.IO;

/// <summary>
/// An error of a system: the SystemType, then its error id. Id 918242.
/// </summary>
public class ResErrorMessage : Message
{
    private int _systemType;

    private int _errorId;

    public ResErrorMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _systemType);
        SerializeUtils.WriteInt(stream, _errorId);
    }

    public override void Deserialize(Stream stream)
    {
        _systemType = SerializeUtils.ReadInt(stream);
        _errorId = SerializeUtils.ReadInt(stream);
    }

    public int SystemType
    {
        get { return _systemType; }
        set { _systemType = value; }
    }

    public int ErrorId
    {
        get { return _errorId; }
        set { _errorId = value; }
    }

    public override int GetId()
    {
        return 918242;
    }
}
