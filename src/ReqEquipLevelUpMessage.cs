/*
 * Names one character and one of its equipment pieces as two ints, character first. Serialize and
 * Deserialize share that order, so swapping either pair of lines would make the reader take the
 * equipment id for the character id.
 */
using System.IO;

/// <summary>
/// Levels up one equipment of one character; answered by ResEquipLevelUpMessage. Id 908141.
/// </summary>
public class ReqEquipLevelUpMessage : Message
{
    private int _characterId;

    private int _equipmentId;

    public ReqEquipLevelUpMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _characterId);
        SerializeUtils.WriteInt(stream, _equipmentId);
    }

    public override void Deserialize(Stream stream)
    {
        _characterId = SerializeUtils.ReadInt(stream);
        _equipmentId = SerializeUtils.ReadInt(stream);
    }

    public int CharacterId
    {
        get { return _characterId; }
        set { _characterId = value; }
    }

    public int EquipmentId
    {
        get { return _equipmentId; }
        set { _equipmentId = value; }
    }

    public override int GetId()
    {
        return 908141;
    }
}
