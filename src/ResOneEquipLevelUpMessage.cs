/*
 * Carries a result code followed by a CharacterEquipInfo bean. Deserialize reads the int first and
 * then replaces the bean field with the one read.
 */
using System.IO;

/// <summary>
/// Reply to ReqOneEquipLevelUpMessage: Result 1 is success, with the character's equipment levels after
/// it. Id 908280.
/// </summary>
public class ResOneEquipLevelUpMessage : Message
{
    private int _result;

    /// <summary>
    /// Starts non-null so a reply built for sending has a bean to write before the setter runs.
    /// Deserialize swaps in a new bean.
    /// </summary>
    private CharacterEquipInfo _characterEquipInfo = new CharacterEquipInfo();

    public ResOneEquipLevelUpMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _result);
        SerializeUtils.WriteBean(stream, _characterEquipInfo);
    }

    public override void Deserialize(Stream stream)
    {
        _result = SerializeUtils.ReadInt(stream);
        _characterEquipInfo = SerializeUtils.ReadBean<CharacterEquipInfo>(stream);
    }

    public int Result
    {
        get { return _result; }
        set { _result = value; }
    }

    public CharacterEquipInfo CharacterEquipInfo
    {
        get { return _characterEquipInfo; }
        set { _characterEquipInfo = value; }
    }

    public override int GetId()
    {
        return 908280;
    }
}
