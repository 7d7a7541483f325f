using System.IO;

/// <summary>
/// Swaps the fighting character in a battle; answered by ResChangeFightCharacterMessage. Id 901140.
/// </summary>
public class ReqChangeFightCharacterMessage : Message
{
    private int _characterId;

    public ReqChangeFightCharacterMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _characterId);
    }

    public override void Deserialize(Stream stream)
    {
        _characterId = SerializeUtils.ReadInt(stream);
    }

    public int CharacterId
    {
        get { return _characterId; }
        set { _characterId = value; }
    }

    public override int GetId()
    {
        return 901140;
    }
}
