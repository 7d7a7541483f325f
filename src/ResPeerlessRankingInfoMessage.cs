/*
 * Writes the player's own rank as an int, then a short count and one TopArenaRankingInfo bean per
 * entry. Deserialize must read in exactly this order, since any swapped step would misread every
 * later field.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Reply to ReqPeerlessRankingInfoMessage: the ranking and the player's own rank. Id 916286.
/// </summary>
public class ResPeerlessRankingInfoMessage : Message
{
    /// <summary>
    /// Set only by Deserialize or the setter; it is not derived from the entries in _rankingInfo.
    /// </summary>
    private int _myselfRank;

    private List<TopArenaRankingInfo> _rankingInfo = new List<TopArenaRankingInfo>();

    public ResPeerlessRankingInfoMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _myselfRank);
        SerializeUtils.WriteShort(stream, (short)_rankingInfo.Count);
        for (int i = 0; i < _rankingInfo.Count; i++)
        {
            SerializeUtils.WriteBean(stream, _rankingInfo[i]);
        }
    }

    public override void Deserialize(Stream stream)
    {
        _myselfRank = SerializeUtils.ReadInt(stream);
        _rankingInfo = new List<TopArenaRankingInfo>();
        // A zero count leaves the list empty, and so does a negative short: for example,
        // (short)40000 is -25536, which skips the loop entirely.
        short rankingInfoCount = SerializeUtils.ReadShort(stream);
        for (int i = 0; i < rankingInfoCount; i++)
        {
            _rankingInfo.Add(SerializeUtils.ReadBean<TopArenaRankingInfo>(stream));
        }
    }

    public int MyselfRank
    {
        get { return _myselfRank; }
        set { _myselfRank = value; }
    }

    public List<TopArenaRankingInfo> GetRankingInfo()
    {
        return _rankingInfo;
    }

    public override int GetId()
    {
        return 916286;
    }
}
