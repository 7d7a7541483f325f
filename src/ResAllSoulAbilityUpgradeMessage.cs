/*
 * Carries a result int and then a list of CharacterSoulAbilityInfo, sent as a short count followed
 * by that many beans. The layout is the same as the equipment level-up reply: the int comes first,
 * then the count, then each bean in list order.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Reply to ReqAllSoulAbilityUpgradeMessage: Result 1 is success, then each character's soul
/// abilities. Id 917240.
/// </summary>
public class ResAllSoulAbilityUpgradeMessage : Message
{
    private int _result;

    private List<CharacterSoulAbilityInfo> _characterSoulAbilityInfoList = new List<CharacterSoulAbilityInfo>();

    public ResAllSoulAbilityUpgradeMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _result);
        // The count is cast to short, so the list must stay at or below 32767 entries. For
        // example, four characters produce the result, the short 4, then four beans.
        SerializeUtils.WriteShort(stream, (short)_characterSoulAbilityInfoList.Count);
        for (int i = 0; i < _characterSoulAbilityInfoList.Count; i++)
        {
            SerializeUtils.WriteBean(stream, _characterSoulAbilityInfoList[i]);
        }
    }

    public override void Deserialize(Stream stream)
    {
        _result = SerializeUtils.ReadInt(stream);
        // Deserialize builds a fresh list, so a list obtained earlier through
        // GetCharacterSoulAbilityInfoList keeps its old entries.
        _characterSoulAbilityInfoList = new List<CharacterSoulAbilityInfo>();
        // A zero or negative count makes the loop run zero times, leaving the list empty.
        short characterSoulAbilityInfoListCount = SerializeUtils.ReadShort(stream);
        for (int i = 0; i < characterSoulAbilityInfoListCount; i++)
        {
            _characterSoulAbilityInfoList.Add(SerializeUtils.ReadBean<CharacterSoulAbilityInfo>(stream));
        }
    }

    public int Result
    {
        get { return _result; }
        set { _result = value; }
    }

    /// <summary>
    /// Returns the live list; entries added to it are sent by the next Serialize.
    /// </summary>
    public List<CharacterSoulAbilityInfo> GetCharacterSoulAbilityInfoList()
    {
        return _characterSoulAbilityInfoList;
    }

    public override int GetId()
    {
        return 917240;
    }
}
