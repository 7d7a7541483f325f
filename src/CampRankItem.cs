/*
 * Shows one ranking row: rank, player name and value copied from a CampRankInfo, keeping the rank
 * for the Rank property.
 */
using UnityEngine;

public class CampRankItem : MonoBehaviour {
    public UILabel labelRank;
    public UILabel labelPlayerName;
    public UILabel labelValue;

    /// <summary>
    /// Set only by SetRankInfo; it stays 0 until the first call.
    /// </summary>
    private int _rank;

    private void Awake() {
        if (labelRank == null || labelPlayerName == null || labelValue == null) {
            if (Global.DEBUG) {
                Debug.LogError("CampRankItem component not bind!");
            }
        }
    }

    public void SetRankInfo(CampRankInfo rankInfo) {
        _rank = rankInfo.Rank;
        labelRank.text = _rank.ToString();
        labelPlayerName.text = rankInfo.PlayerName;
        labelValue.text = rankInfo.Value.ToString();
    }

    public int Rank {
        get { return _rank; }
    }
}
