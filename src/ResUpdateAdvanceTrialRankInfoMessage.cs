/*
 * Message carrying one AdvanceTrialRankInfo record, a trial ID and player name, written and read
 * through the SerializeUtils bean calls with no count prefix.
 */
using UnityEngine;

public class ResUpdateAdvanceTrialRankInfoMessage : Message
{
    /// <summary>
    /// 排行榜信息
    /// </summary>
    private AdvanceTrialRankInfo _rankInfos;

    public ResUpdateAdvanceTrialRankInfoMessage() { }

    public override void Serialize(System.IO.Stream stream)
    {
        SerializeUtils.WriteBean(stream, _rankInfos);
    }

    public override void Deserialize(System.IO.Stream stream)
    {
        // Replaces the held reference with the record just read.
        _rankInfos = SerializeUtils.ReadBean<AdvanceTrialRankInfo>(stream);
    }


    /// <summary>
    /// 排行榜信息
    /// </summary>
    public AdvanceTrialRankInfo RankInfos
    {
        get { return _rankInfos; }
        set { _rankInfos = value; }
    }

    public override int GetId()
    {
        return 224106;
    }
}
