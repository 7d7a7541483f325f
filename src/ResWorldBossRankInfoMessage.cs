/*
 * Sends the damage ranking as a short count and that many WorldBossRank beans, then one more bean
 * for the player's own entry; Deserialize reads the same layout in the same order.
 */
using System.IO;
using System.Collections.Generic;

/// <summary>
/// The world boss damage ranking and the player's own place.
/// </summary>
public class ResWorldBossRankInfoMessage : Message {

    private List<WorldBossRank> _rankList = new List<WorldBossRank>();
    /// <summary>
    /// Starts as an empty bean, so Serialize always writes the trailing entry even if MyRank was
    /// never set.
    /// </summary>
    private WorldBossRank _myRank = new WorldBossRank();

    public ResWorldBossRankInfoMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteShort(stream, (short)_rankList.Count);
        for (int i = 0; i < _rankList.Count; i ++) {
            SerializeUtils.WriteBean(stream, _rankList[i]);
        }
        SerializeUtils.WriteBean(stream, _myRank);
    }

    public override void Deserialize(Stream stream) {
        _rankList = new List<WorldBossRank>();
        int _rankListLength = (int) SerializeUtils.ReadShort(stream);
        for (int i = 0; i < _rankListLength; i ++) {
            _rankList.Add(SerializeUtils.ReadBean<WorldBossRank>(stream));
        }
        // Read after the list because Serialize writes it last; swapping the two would misread the
        // stream.
        _myRank = SerializeUtils.ReadBean<WorldBossRank>(stream);
    }

    public List<WorldBossRank> GetRankList () {
        return this._rankList;
    }
    public void SetRankList (List<WorldBossRank> rankList) {
        this._rankList = rankList;
    }

    public WorldBossRank MyRank {
        get {
            return this._myRank;
        }
        set {
            this._myRank = value;
        }
    }

    public override int GetId () {
        return 965206;
    }
}
