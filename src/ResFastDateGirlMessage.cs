/*
 * Sends three lists in a row: GirlInfo beans, int girl ids and MopReward beans. Each list is
 * written as a short count and then its items, and Deserialize rebuilds all three as new lists in
 * the same order. The reader reaches each count only after every item of the list before it has
 * been read, so the three element types must keep this order on both sides.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Reply to ReqFastDateGirlMessage: the girls' new state, the girls that gave rewards and the
/// rewards. Id 910241.
/// </summary>
public class ResFastDateGirlMessage : Message
{
    private List<GirlInfo> _girlInfo = new List<GirlInfo>();

    /// <summary>
    /// The id list is kept apart from the GirlInfo list and is not checked against it, so the two
    /// may differ in length.
    /// </summary>
    private List<int> _girlIdList = new List<int>();

    private List<MopReward> _reward = new List<MopReward>();

    public ResFastDateGirlMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteShort(stream, (short)_girlInfo.Count);
        for (int i = 0; i < _girlInfo.Count; i++)
        {
            SerializeUtils.WriteBean(stream, _girlInfo[i]);
        }
        SerializeUtils.WriteShort(stream, (short)_girlIdList.Count);
        for (int i = 0; i < _girlIdList.Count; i++)
        {
            SerializeUtils.WriteInt(stream, _girlIdList[i]);
        }
        SerializeUtils.WriteShort(stream, (short)_reward.Count);
        for (int i = 0; i < _reward.Count; i++)
        {
            SerializeUtils.WriteBean(stream, _reward[i]);
        }
    }

    public override void Deserialize(Stream stream)
    {
        _girlInfo = new List<GirlInfo>();
        short girlInfoCount = SerializeUtils.ReadShort(stream);
        for (int i = 0; i < girlInfoCount; i++)
        {
            _girlInfo.Add(SerializeUtils.ReadBean<GirlInfo>(stream));
        }
        _girlIdList = new List<int>();
        short girlIdListCount = SerializeUtils.ReadShort(stream);
        for (int i = 0; i < girlIdListCount; i++)
        {
            _girlIdList.Add(SerializeUtils.ReadInt(stream));
        }
        _reward = new List<MopReward>();
        short rewardCount = SerializeUtils.ReadShort(stream);
        for (int i = 0; i < rewardCount; i++)
        {
            _reward.Add(SerializeUtils.ReadBean<MopReward>(stream));
        }
    }

    /// <summary>
    /// Returns the live list, which a later Deserialize replaces rather than clears.
    /// </summary>
    public List<GirlInfo> GetGirlInfo()
    {
        return _girlInfo;
    }

    public List<int> GetGirlIdList()
    {
        return _girlIdList;
    }

    public List<MopReward> GetReward()
    {
        return _reward;
    }

    public override int GetId()
    {
        return 910241;
    }
}
