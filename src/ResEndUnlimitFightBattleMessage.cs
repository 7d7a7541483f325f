/*
 * Sends a result code and two ItemInfo lists. The layout is the int result, then a short count
 * with that many beans for the base rewards, then a second count with its beans for the special
 * rewards. Deserialize reads in the same order, so it finds the second count only once every base
 * bean has been read.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// End of an unlimit fight: Result 0 is a win, then the base and the special rewards. Id 914242.
/// </summary>
public class ResEndUnlimitFightBattleMessage : Message
{
    private int _result;

    private List<ItemInfo> _baseRewardInfos = new List<ItemInfo>();

    private List<ItemInfo> _specialRewardInfos = new List<ItemInfo>();

    public ResEndUnlimitFightBattleMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _result);
        // Each list carries its own count, so an empty base list still writes a 0 count before the
        // special list begins.
        SerializeUtils.WriteShort(stream, (short)_baseRewardInfos.Count);
        for (int i = 0; i < _baseRewardInfos.Count; i++)
        {
            SerializeUtils.WriteBean(stream, _baseRewardInfos[i]);
        }
        SerializeUtils.WriteShort(stream, (short)_specialRewardInfos.Count);
        for (int i = 0; i < _specialRewardInfos.Count; i++)
        {
            SerializeUtils.WriteBean(stream, _specialRewardInfos[i]);
        }
    }

    public override void Deserialize(Stream stream)
    {
        _result = SerializeUtils.ReadInt(stream);
        _baseRewardInfos = new List<ItemInfo>();
        short baseRewardInfosCount = SerializeUtils.ReadShort(stream);
        for (int i = 0; i < baseRewardInfosCount; i++)
        {
            _baseRewardInfos.Add(SerializeUtils.ReadBean<ItemInfo>(stream));
        }
        _specialRewardInfos = new List<ItemInfo>();
        short specialRewardInfosCount = SerializeUtils.ReadShort(stream);
        for (int i = 0; i < specialRewardInfosCount; i++)
        {
            _specialRewardInfos.Add(SerializeUtils.ReadBean<ItemInfo>(stream));
        }
    }

    public int Result
    {
        get { return _result; }
        set { _result = value; }
    }

    /// <summary>
    /// Returns the live list. Adding to it changes what the next Serialize writes, and a later
    /// Deserialize swaps in a new list.
    /// </summary>
    public List<ItemInfo> GetBaseRewardInfos()
    {
        return _baseRewardInfos;
    }

    public List<ItemInfo> GetSpecialRewardInfos()
    {
        return _specialRewardInfos;
    }

    public override int GetId()
    {
        return 914242;
    }
}
