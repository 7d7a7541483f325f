/*
 * Moves the top arena ranking as a list of TopArenaRankingInfo beans. Serialize writes the count
 * as a short and then each bean in list order, and Deserialize rebuilds a new list from the same
 * layout.
 */
using System.IO;
using System.Collections.Generic;

/// <summary>
/// The top arena ranking.
/// </summary>
public class ResTopArenaRankingInfoMessage : Message {

    private List<TopArenaRankingInfo> _rankingInfo = new List<TopArenaRankingInfo>();

    public ResTopArenaRankingInfoMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteShort(stream, (short)_rankingInfo.Count);
        for (int i = 0; i < _rankingInfo.Count; i ++) {
            SerializeUtils.WriteBean(stream, _rankingInfo[i]);
        }
    }

    public override void Deserialize(Stream stream) {
        // Replacing the list rather than clearing it leaves any list handed out earlier by
        // GetRankingInfo untouched.
        _rankingInfo = new List<TopArenaRankingInfo>();
        int _rankingInfoLength = (int) SerializeUtils.ReadShort(stream);
        for (int i = 0; i < _rankingInfoLength; i ++) {
            _rankingInfo.Add(SerializeUtils.ReadBean<TopArenaRankingInfo>(stream));
        }
    }

    public List<TopArenaRankingInfo> GetRankingInfo () {
        return this._rankingInfo;
    }
    public void SetRankingInfo (List<TopArenaRankingInfo> rankingInfo) {
        this._rankingInfo = rankingInfo;
    }

    public override int GetId () {
        return 964204;
    }
}
