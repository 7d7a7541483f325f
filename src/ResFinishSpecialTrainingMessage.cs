/*
 * Three ints travel in a fixed order, the character id, the buff id and the buff level, and are
 * read back in the same order. The message carries no result code.
 */
using System.IO;

/// <summary>
/// Reply to ReqFinishSpecialTrainingMessage: the character, the buff and its new level. Id 917246.
/// </summary>
public class ResFinishSpecialTrainingMessage : Message
{
    private int _characterId;

    private int _buffId;

    /// <summary>
    /// Holds the level as sent. Nothing here checks it against the buff or the character, so any
    /// int makes the round trip unchanged.
    /// </summary>
    private int _buffLevel;

    public ResFinishSpecialTrainingMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _characterId);
        SerializeUtils.WriteInt(stream, _buffId);
        SerializeUtils.WriteInt(stream, _buffLevel);
    }

    public override void Deserialize(Stream stream)
    {
        _characterId = SerializeUtils.ReadInt(stream);
        _buffId = SerializeUtils.ReadInt(stream);
        _buffLevel = SerializeUtils.ReadInt(stream);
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

    public int BuffLevel
    {
        get { return _buffLevel; }
        set { _buffLevel = value; }
    }

    public override int GetId()
    {
        return 917246;
    }
}
