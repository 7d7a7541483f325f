/*
 * Carries one rank entry, a trial ID paired with a player name, as a record that the rank list and
 * rank update messages embed through SerializeUtils bean calls.
 */
using UnityEngine;
using System;

public class AdvanceTrialRankInfo : IMessageSerialize
{
    /// <summary>
    /// 试炼ID
    /// </summary>
    private Int32 _advanceTrialId;

    /// <summary>
    /// 玩家的昵称
    /// </summary>
    private String _playerName;

    public AdvanceTrialRankInfo() { }

    /// <summary>
    /// The integer ID goes before the string, and Deserialize depends on that order.
    /// </summary>
    public void Serialize(System.IO.Stream stream)
    {
        SerializeUtils.WriteInt(stream, _advanceTrialId);
        SerializeUtils.WriteString(stream, _playerName);
    }

    /// <summary>
    /// Mirrors Serialize: the ID first, then the name.
    /// </summary>
    public void Deserialize(System.IO.Stream stream)
    {
        _advanceTrialId = SerializeUtils.ReadInt(stream);
        _playerName = SerializeUtils.ReadString(stream);
    }


    /// <summary>
    /// 试炼ID
    /// </summary>
    public Int32 AdvanceTrialId
    {
        get { return _advanceTrialId; }
        set { _advanceTrialId = value; }
    }

    /// <summary>
    /// 玩家的昵称
    /// </summary>
    public String PlayerName
    {
        get { return _playerName; }
        set { _playerName = value; }
    }
}
