/*
 * Three ints travel in a fixed order: the return code, then the character id, then the equipment
 * id. Deserialize reads them back in the same order.
 */
using System.IO;

/// <summary>
/// Reply to ReqEquipLevelUpMessage: Ret 0 is success, then the character and equipment ids.
/// Id 908241.
/// </summary>
public class ResEquipLevelUpMessage : Message
{
    private int _ret;

    /// <summary>
    /// Both ids are written whatever the return code holds, so a reply with a non-zero Ret still
    /// carries the ids last set or read.
    /// </summary>
    private int _characterId;

    private int _equipmentId;

    public ResEquipLevelUpMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _ret);
        SerializeUtils.WriteInt(stream, _characterId);
        SerializeUtils.WriteInt(stream, _equipmentId);
    }

    public override void Deserialize(Stream stream)
    {
        _ret = SerializeUtils.ReadInt(stream);
        _characterId = SerializeUtils.ReadInt(stream);
        _equipmentId = SerializeUtils.ReadInt(stream);
    }

    public int Ret
    {
        get { return _ret; }
        set { _ret = value; }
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
        return 908241;
    }
}
