/*
 * Fills one leaderboard row from a ranking entry. Rank, name, score and fight and win counts go to
 * labels, and a highlight box shows only on the local player's own row. The row's character head
 * slots are filled from the entry's team list, and slots beyond that list are hidden. Set is the
 * entry point; the fields are wired in the scene, and Awake only logs a missing one under the
 * debug flag.
 */
using System.Collections.Generic;
using UnityEngine;

////////////////////////////////////////////////////////////////////////
// 强者战斗 - 排行榜 - Item ////////////////////////////////////////////
////////////////////////////////////////////////////////////////////////
public class WarriorsRankItem : MonoBehaviour
{
    #region Public properties
    public UILabel labelRank;
    public UILabel labelPlayerName;
    public UILabel labelScore;
    public UILabel labelFightTimes;
    public UILabel labelWinTimes;
    public GameObject selfBox;
    public List<WarriorsCharactersItem> characterList;
    #endregion

    #region Monobehaviour methods
    private void Awake()
    {
        if (labelRank == null || labelPlayerName == null || labelScore == null || labelFightTimes == null || labelWinTimes == null || selfBox == null)
        {
            if (Global.DEBUG)
                Debug.LogError("WarriorsRankItem component not bind!");
        }
    }
    #endregion

    #region Public methods
    public void Set(WarriorsMgr.RankInfo rankInfo)
    {
        GameManager gameManager = Singleton<GameManager>.Instance;
        // The highlight compares player ids, so it is shown only when this entry belongs to the
        // main player.
        selfBox.SetActive(rankInfo.info.PlayerId == gameManager.MainPlayer.PlayerInfo.PlayerId);
        labelRank.text = rankInfo.rank.ToString();
        TopArenaRankingInfo info = rankInfo.info;
        labelPlayerName.text = info.PlayerName;
        labelScore.text = info.Score.ToString();
        labelFightTimes.text = info.FightTime.ToString();
        labelWinTimes.text = info.WinTime.ToString();
        UpdateCharacterHead(info.GetFightTeamInfos());
    }
    #endregion

    #region Private methods
    private void UpdateCharacterHead(List<TopArenaRankingFightTeamInfo> infoList)
    {
        for (int i = 0; i < characterList.Count; i++)
        {
            WarriorsCharactersItem charactersItem = characterList[i];
            // Example: with 5 slots and 3 team infos, slots 0–2 are filled and shown, and slots
            // 3–4 are hidden without being updated.
            bool isPlayerHave = i < infoList.Count;
            if (isPlayerHave)
                charactersItem.SetRankCharactersInfo(infoList[i]);
            charactersItem.gameObject.SetActive(isPlayerHave);
        }
    }
    #endregion
}
