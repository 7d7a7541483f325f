/*
 * Writes two ints in a fixed order, result then character id, so a reply names the character
 * whatever the result.
 */
using System.IO;

/// <summary>
/// Reply to ReqCharacterStageUpMessage: a LevelUpResult, then the character id. Id 917245.
/// </summary>
public class ResCharacterStageUpMessage : Message
{
    private int _result;

    private int _characterId;

    public ResCharacterStageUpMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _result);
        // Swapping this with the result write, without doing the same in Deserialize, would give
        // the reader the id as the result.
        SerializeUtils.WriteInt(stream, _characterId);
    }

    public override void Deserialize(Stream stream)
    {
        _result = SerializeUtils.ReadInt(stream);
        _characterId = SerializeUtils.ReadInt(stream);
    }

    public int Result
    {
        get { return _result; }
        set { _result = value; }
    }

    public int CharacterId
    {
        get { return _characterId; }
        set { _characterId = value; }
    }

    public override int GetId()
    {
        return 917245;
    }
}
