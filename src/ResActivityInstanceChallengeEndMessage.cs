/*
 * Message carrying an integer state and a list of ItemInfo rewards. The list is framed by a 16-bit
 * count, and each reward is written and read as a nested record through the SerializeUtils bean
 * calls.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ResActivityInstanceChallengeEndMessage : Message
{
    private Int32 _state;

    private List<ItemInfo> _rewards = new List<ItemInfo>();

    public ResActivityInstanceChallengeEndMessage() { }

    public override void Serialize(System.IO.Stream stream)
    {
        SerializeUtils.WriteInt(stream, _state);
        // An empty list writes only a count of 0, and the reader's loop then adds nothing.
        SerializeUtils.WriteShort(stream, (Int16)_rewards.Count);
        for(int _rewardsIndex = 0; _rewardsIndex < _rewards.Count; _rewardsIndex++)
        {
            SerializeUtils.WriteBean(stream, _rewards[_rewardsIndex]);
        }
    }

    public override void Deserialize(System.IO.Stream stream)
    {
        _state = SerializeUtils.ReadInt(stream);
        // A new list replaces the held one, so decoding into a used instance leaves only the
        // rewards just read.
        _rewards = new List<ItemInfo>();
        Int16 ReadRewardsCount = SerializeUtils.ReadShort(stream);
        for(int _rewardsIndex = 0; _rewardsIndex < ReadRewardsCount; _rewardsIndex++)
        {
            _rewards.Add(SerializeUtils.ReadBean<ItemInfo>(stream));
        }
    }

    public Int32 state
    {
        get { return _state; }
        set { _state = value; }
    }

    public List<ItemInfo> GetRewards()
    {
        return _rewards;
    }

    public void SetRewards(List<ItemInfo> rewards)
    {
        _rewards = rewards;
    }

    public override int GetId()
    {
        return 833201;
    }
}
