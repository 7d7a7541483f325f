/*
 * Message carrying a list of AdvanceTrialRankInfo entries, each a trial ID with a player name,
 * framed by a 16-bit count and passed through the SerializeUtils bean calls one entry at a time.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ResAdvanceTrialRankInfosMessage : Message
{
    /// <summary>
    /// 排行榜信息
    /// </summary>
    private List<AdvanceTrialRankInfo> _rankInfos = new List<AdvanceTrialRankInfo>();

    public ResAdvanceTrialRankInfosMessage() { }

    public override void Serialize(System.IO.Stream stream)
    {
        // Entries go out in list order, so the reader sees them in the same order.
        SerializeUtils.WriteShort(stream, (Int16)_rankInfos.Count);
        foreach(AdvanceTrialRankInfo _rankInfosElement in _rankInfos)
        {
            SerializeUtils.WriteBean(stream, _rankInfosElement);
        }
    }

    public override void Deserialize(System.IO.Stream stream)
    {
        // Entries are added to the list already held rather than to a new one, so a fresh instance
        // ends with exactly the decoded entries.
        Int16 ReadRankInfosCount = SerializeUtils.ReadShort(stream);
        for(int _rankInfosIndex = 0; _rankInfosIndex < ReadRankInfosCount; _rankInfosIndex++)
        {
            _rankInfos.Add(SerializeUtils.ReadBean<AdvanceTrialRankInfo>(stream));
        }
    }

    /// <summary>
    /// 排行榜信息
    /// </summary>
    public List<AdvanceTrialRankInfo> GetRankInfos()
    {
        return _rankInfos;
    }

    /// <summary>
    /// 排行榜信息
    /// </summary>
    public void SetRankInfos(List<AdvanceTrialRankInfo> rankInfos)
    {
        _rankInfos = rankInfos;
    }

    public override int GetId()
    {
        return 224107;
    }
}
