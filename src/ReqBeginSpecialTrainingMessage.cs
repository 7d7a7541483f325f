/*
 * Sends two ints, the character id and then the buff id. Deserialize reads them in that same
 * order, so swapping the lines on one side would swap the values on the other.
 */
using System.IO;

/// <summary>
/// Starts a special training of a character's buff; answered by ResBeginSpecialTrainingMessage.
/// Id 917141.
/// </summary>
public class ReqBeginSpecialTrainingMessage : Message
{
    private int _characterId;

    private int _buffId;

    public ReqBeginSpecialTrainingMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _characterId);
        SerializeUtils.WriteInt(stream, _buffId);
    }

    public override void Deserialize(Stream stream)
    {
        _characterId = SerializeUtils.ReadInt(stream);
        _buffId = SerializeUtils.ReadInt(stream);
    }

    public int CharacterId
    {
        get { return _characterId; }
        set { _characterId = value; }
    }

    public int BuffId
    {
        get { return _buffId; }
        set { _buffId = value; }
    }

    /// <summary>
    /// Returns a constant id, the same for every instance whatever the fields hold.
    /// </summary>
    public override int GetId()
    {
        return 917141;
    }
}
