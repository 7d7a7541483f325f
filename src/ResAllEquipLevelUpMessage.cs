/*
 * Carries a result int followed by a list of CharacterEquipInfo, sent as a short count and that
 * many beans. Deserialize reads the result first, then the count, then the beans, matching
 * Serialize step for step.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Reply to ReqAllEquipLevelUpMessage: Result 1 is success, then each character's levelled
/// equipment. Id 908240.
/// </summary>
public class ResAllEquipLevelUpMessage : Message
{
    private int _result;

    private List<CharacterEquipInfo> _characterEquipInfoList = new List<CharacterEquipInfo>();

    public ResAllEquipLevelUpMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _result);
        // The count is narrowed to short, so at most 32767 entries can be sent with a matching
        // count. For example, three characters write the result, the short 3, then three beans.
        SerializeUtils.WriteShort(stream, (short)_characterEquipInfoList.Count);
        for (int i = 0; i < _characterEquipInfoList.Count; i++)
        {
            SerializeUtils.WriteBean(stream, _characterEquipInfoList[i]);
        }
    }

    public override void Deserialize(Stream stream)
    {
        _result = SerializeUtils.ReadInt(stream);
        // A new list is built, so one returned earlier by GetCharacterEquipInfoList is not cleared
        // or refilled.
        _characterEquipInfoList = new List<CharacterEquipInfo>();
        // If the count read is zero or negative, the loop runs zero times and the list stays
        // empty.
        short characterEquipInfoListCount = SerializeUtils.ReadShort(stream);
        for (int i = 0; i < characterEquipInfoListCount; i++)
        {
            _characterEquipInfoList.Add(SerializeUtils.ReadBean<CharacterEquipInfo>(stream));
        }
    }

    public int Result
    {
        get { return _result; }
        set { _result = value; }
    }

    /// <summary>
    /// Returns the live list, so callers that add to it change what Serialize writes.
    /// </summary>
    public List<CharacterEquipInfo> GetCharacterEquipInfoList()
    {
        return _characterEquipInfoList;
    }

    public override int GetId()
    {
        return 908240;
    }
}
