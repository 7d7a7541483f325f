using System.IO;

/// <summary>
/// Asks to level one equipment of a character up as far as it can go; answered by
/// ResOneEquipLevelUpMessage. Id 908180.
/// </summary>
public class ReqOneEquipLevelUpMessage : Message
{
    private int _characterId;

    private int _equipeId;

    public ReqOneEquipLevelUpMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _characterId);
        SerializeUtils.WriteInt(stream, _equipeId);
    }

    public override void Deserialize(Stream stream)
    {
        _characterId = SerializeUtils.ReadInt(stream);
        _equipeId = SerializeUtils.ReadInt(stream);
    }

    public int CharacterId
    {
        get { return _characterId; }
        set { _characterId = value; }
    }

    public int EquipeId
    {
        get { return _equipeId; }
        set { _equipeId = value; }
    }

    public override int GetId()
    {
        return 908180;
    }
}
