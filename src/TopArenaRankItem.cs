/*
 * Fills one ranking row: the rank number, server and player name, the grading name from the
 * grade's config, the score, the fight and win counts, and one TopArenaCharactersItem per fighting
 * team. Team cards past the team count are hidden.
 */
using System.Collections.Generic;
using UnityEngine;

public class TopArenaRankItem : MonoBehaviour
{
    public UILabel labelRank;
    public UILabel labelPlayerName;
    public UILabel labelGrading;
    public UILabel labelScore;
    public UILabel labelFightTimes;
    public UILabel labelWinTimes;
    public List<TopArenaCharactersItem> characterList;

    void Awake()
    {
        if (labelRank == null || labelPlayerName == null || labelGrading == null || labelScore == null || labelFightTimes == null || labelWinTimes == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("TopArenaRankItem component not bind!");
            }
        }
    }

    public void Set(TopArenaMgr.RankInfo rankInfo)
    {
        labelRank.text = rankInfo.rank.ToString();

        TopArenaRankingInfo info = rankInfo.info;

        labelPlayerName.text = string.Format(LanUtil.GetLanStr(4543),info.ServerName, info.PlayerName);
        // The grade is mapped to its TopArenaConfig, whose LevelName is a language-table id.
        TopArenaConfig config = TopArenaMgr.GetTopArenaConfig(rankInfo.info.Grade);
        labelGrading.text = LanUtil.GetLanStr(config.LevelName);
        labelScore.text = info.Score.ToString();
        labelFightTimes.text = info.FightTime.ToString();
        labelWinTimes.text = info.WinTime.ToString();

        UpdateCharacterHead(info.GetFightTeamInfos());
    }


    void UpdateCharacterHead(List<TopArenaRankingFightTeamInfo> infoList)
    {
        // With 3 team cards and 2 teams, cards 0 and 1 get SetRankCharactersInfo and card 2 is
        // hidden.
        for (int i = 0; i < characterList.Count; i++)
        {
            TopArenaCharactersItem arenaCharacters = characterList[i];
            bool isActive = i < infoList.Count;
            if (isActive)
            {
                arenaCharacters.SetRankCharactersInfo(infoList[i]);
            }

            arenaCharacters.gameObject.SetActive(isActive);
        }
    }
}
