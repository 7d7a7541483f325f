/*
 * Sends an int result followed by a list of MopReward beans, as a short count and then the beans.
 * Deserialize reads them back in that order into a new list.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Reply to ReqFastMopUnlimitFightBattleMessage: Result 0 is success, then the sweep rewards.
/// Id 914243.
/// </summary>
public class ResFastMopUnlimitFightBattleMessage : Message
{
    private int _result;

    private List<MopReward> _unlimitFightMopReward = new List<MopReward>();

    public ResFastMopUnlimitFightBattleMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _result);
        // The list is written whether or not the result is 0, so even an empty list adds a count
        // of 0 after the result.
        SerializeUtils.WriteShort(stream, (short)_unlimitFightMopReward.Count);
        for (int i = 0; i < _unlimitFightMopReward.Count; i++)
        {
            SerializeUtils.WriteBean(stream, _unlimitFightMopReward[i]);
        }
    }

    public override void Deserialize(Stream stream)
    {
        _result = SerializeUtils.ReadInt(stream);
        _unlimitFightMopReward = new List<MopReward>();
        short unlimitFightMopRewardCount = SerializeUtils.ReadShort(stream);
        for (int i = 0; i < unlimitFightMopRewardCount; i++)
        {
            _unlimitFightMopReward.Add(SerializeUtils.ReadBean<MopReward>(stream));
        }
    }

    public int Result
    {
        get { return _result; }
        set { _result = value; }
    }

    /// <summary>
    /// Hands out the live list, so entries added to it before Serialize are written.
    /// </summary>
    public List<MopReward> GetUnlimitFightMopReward()
    {
        return _unlimitFightMopReward;
    }

    public override int GetId()
    {
        return 914243;
    }
}
