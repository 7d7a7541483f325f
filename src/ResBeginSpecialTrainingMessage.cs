/*
 * Carries four ints in a fixed order: the result, the character id, the buff id and the bomb
 * count. Serialize and Deserialize use the same order, and all four are sent whatever the result,
 * so the body always has the same length.
 */
using System.IO;

/// <summary>
/// Reply to ReqBeginSpecialTrainingMessage: Res 0 is success, then the character, the buff and the
/// bomb count. Id 917241.
/// </summary>
public class ResBeginSpecialTrainingMessage : Message
{
    private int _res;

    private int _characterId;

    private int _buffId;

    private int _bombNum;

    public ResBeginSpecialTrainingMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _res);
        // The character id follows the result; swapping any two writes without swapping the
        // matching reads would move values between fields.
        SerializeUtils.WriteInt(stream, _characterId);
        SerializeUtils.WriteInt(stream, _buffId);
        SerializeUtils.WriteInt(stream, _bombNum);
    }

    public override void Deserialize(Stream stream)
    {
        // Reads mirror the writes above one for one. Each field is assigned directly, so no value
        // carries over from an earlier message.
        _res = SerializeUtils.ReadInt(stream);
        _characterId = SerializeUtils.ReadInt(stream);
        _buffId = SerializeUtils.ReadInt(stream);
        _bombNum = SerializeUtils.ReadInt(stream);
    }

    public int Res
    {
        get { return _res; }
        set { _res = value; }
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

    public int BombNum
    {
        get { return _bombNum; }
        set { _bombNum = value; }
    }

    public override int GetId()
    {
        return 917241;
    }
}
