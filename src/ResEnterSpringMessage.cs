/*
 * Sends an int status, a list of MopReward beans, a list of int role ids and a final int flag.
 * Each list is a short count followed by its items, and Deserialize reads the four parts in
 * exactly this order into new lists. A change to one list's element type or position shifts every
 * field after it.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Reply to ReqEnterSpringMessage: Msg 0 is success, then the rewards, the characters met and
/// whether the combination reward came (1). Id 910242.
/// </summary>
public class ResEnterSpringMessage : Message
{
    private int _msg;

    private List<MopReward> _reward = new List<MopReward>();

    private List<int> _roles = new List<int>();

    private int _combinationReward;

    public ResEnterSpringMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _msg);
        // The reward list and the role list are written one after the other, each with its own
        // count. For example, two rewards and three roles give a count of 2, two beans, a count of
        // 3 and three ints, and then the flag.
        SerializeUtils.WriteShort(stream, (short)_reward.Count);
        for (int i = 0; i < _reward.Count; i++)
        {
            SerializeUtils.WriteBean(stream, _reward[i]);
        }
        SerializeUtils.WriteShort(stream, (short)_roles.Count);
        for (int i = 0; i < _roles.Count; i++)
        {
            SerializeUtils.WriteInt(stream, _roles[i]);
        }
        SerializeUtils.WriteInt(stream, _combinationReward);
    }

    public override void Deserialize(Stream stream)
    {
        _msg = SerializeUtils.ReadInt(stream);
        _reward = new List<MopReward>();
        short rewardCount = SerializeUtils.ReadShort(stream);
        for (int i = 0; i < rewardCount; i++)
        {
            _reward.Add(SerializeUtils.ReadBean<MopReward>(stream));
        }
        _roles = new List<int>();
        short rolesCount = SerializeUtils.ReadShort(stream);
        for (int i = 0; i < rolesCount; i++)
        {
            _roles.Add(SerializeUtils.ReadInt(stream));
        }
        _combinationReward = SerializeUtils.ReadInt(stream);
    }

    public int Msg
    {
        get { return _msg; }
        set { _msg = value; }
    }

    public List<MopReward> GetReward()
    {
        return _reward;
    }

    public List<int> GetRoles()
    {
        return _roles;
    }

    public int CombinationReward
    {
        get { return _combinationReward; }
        set { _combinationReward = value; }
    }

    public override int GetId()
    {
        return 910242;
    }
}
