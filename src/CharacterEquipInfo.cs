/*
 * Carries one character id and a counted list of EquipInfo beans through a stream. Serialize and
 * Deserialize share one order: an int id, a short count, then each bean.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// One character's equipment as a levelling reply carries it: the character id, then each
/// equipment's state.
/// </summary>
public class CharacterEquipInfo : IMessageSerialize
{
    private int _characterId;

    private List<EquipInfo> _equipInfoList = new List<EquipInfo>();

    public CharacterEquipInfo() { }

    public void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _characterId);
        // The count goes out as a short, so at most 32767 entries round-trip. The reader loops on
        // that same count.
        SerializeUtils.WriteShort(stream, (short)_equipInfoList.Count);
        for (int i = 0; i < _equipInfoList.Count; i++)
        {
            SerializeUtils.WriteBean(stream, _equipInfoList[i]);
        }
    }

    public void Deserialize(Stream stream)
    {
        _characterId = SerializeUtils.ReadInt(stream);
        // A fresh list replaces the old one, so a list fetched earlier from GetEquipInfoList no
        // longer reflects this object.
        _equipInfoList = new List<EquipInfo>();
        short equipInfoListCount = SerializeUtils.ReadShort(stream);
        for (int i = 0; i < equipInfoListCount; i++)
        {
            _equipInfoList.Add(SerializeUtils.ReadBean<EquipInfo>(stream));
        }
    }

    public int CharacterId
    {
        get { return _characterId; }
        set { _characterId = value; }
    }

    public List<EquipInfo> GetEquipInfoList()
    {
        return _equipInfoList;
    }
}
