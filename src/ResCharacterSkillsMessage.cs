/*
 * Carries one character id as an int, then a short count and that many SkillInfo beans, written
 * and read in that order.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The skills of one character. Id 917244.
/// </summary>
public class ResCharacterSkillsMessage : Message
{
    private int _characterId;

    private List<SkillInfo> _skillInfo = new List<SkillInfo>();

    public ResCharacterSkillsMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _characterId);
        // The skills count must fit a short, so the list holds at most 32767 entries.
        SerializeUtils.WriteShort(stream, (short)_skillInfo.Count);
        for (int i = 0; i < _skillInfo.Count; i++)
        {
            SerializeUtils.WriteBean(stream, _skillInfo[i]);
        }
    }

    public override void Deserialize(Stream stream)
    {
        _characterId = SerializeUtils.ReadInt(stream);
        // The list is recreated after the id is read, so each reply replaces the previous skills,
        // and a count of zero or less yields none.
        _skillInfo = new List<SkillInfo>();
        short skillInfoCount = SerializeUtils.ReadShort(stream);
        for (int i = 0; i < skillInfoCount; i++)
        {
            _skillInfo.Add(SerializeUtils.ReadBean<SkillInfo>(stream));
        }
    }

    public int CharacterId
    {
        get { return _characterId; }
        set { _characterId = value; }
    }

    public List<SkillInfo> GetSkillInfo()
    {
        return _skillInfo;
    }

    public override int GetId()
    {
        return 917244;
    }
}
