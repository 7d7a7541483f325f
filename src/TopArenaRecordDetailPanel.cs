/*
 * Shows one past arena fight in detail when its panel opens: the open parameter is read as a
 * record id, the record is looked up in TopArenaMgr, and from it the panel fills both players'
 * headers, the win or lose badge, the score line and one row per opponent team. The player's
 * header shows the score and grade from before the fight, worked back from the stored score and
 * the record's score change, while the score label shows the score after it.
 * GetGrandingDescription is public and static, and the opponent selection panel uses it for its
 * own headers.
 */
using UnityEngine;
using System.Collections.Generic;

//最强王者对战记录详情
[RequireComponent(typeof(OpenClosePanel))]
public class TopArenaRecordDetailPanel : MonoBehaviour
{
    /// <summary>
    /// 玩家信息
    /// </summary>
    public TopArenaInfoController selfStaticInfo;
    public TopArenaInfoController opponentStaticInfo;
    /// <summary>
    /// 分数
    /// </summary>
    public UILabel labelScore;
    public UISprite win;
    public UISprite lose;
    /// <summary>
    /// Row widgets for the team pairs; only the first as many rows as the opponent has teams are
    /// shown.
    /// </summary>
    public List<TopArenaRecordDetailItem> characterList;

    private OpenClosePanel _openClosePanel;

    private void Awake()
    {
        if(selfStaticInfo == null || 
            opponentStaticInfo == null || 
            labelScore == null || 
            win == null || 
            lose == null)
        {
            if(Global.DEBUG)
                Debug.LogError("TopArenaRecordDetailPanel component not bind!");
        }

        _openClosePanel = GetComponent<OpenClosePanel>();
        // Subscribed in Awake so the handler is in place before the first open, and removed again
        // in OnDestroy.
        _openClosePanel.OnOpenStartEvent += OnPanelStartOpen;

    }

    private void OnDestroy()
    {
        if(_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
        }
    }

    private void OnPanelStartOpen(object param)
    {
        // The parameter must be a boxed long, because unboxing any other type, an int included,
        // throws InvalidCastException.
        long recordId = (long)param;
        GameManager gameMgr = Singleton<GameManager>.Instance;
        TopArenaMgr topArenaMgr = gameMgr.TopArenaMgr;
        TopArenaFightRecord info = topArenaMgr.GetFightRecord(recordId);
        // An unknown record id returns early and leaves whatever the panel showed last.
        if (info == null)
            return;

        //初始化
        int oldId = 0;
        int oldStageLevel = 0;
        int oldGrowthLevel = 0;
        TopArenaFightersInfo selfInfo = info.MyCharacter;
        List<TopArenaOpponentCharacterInfo> selfInfos = selfInfo.GetOpponentCharacterInfos();
        // The portrait comes from the first character of the player's last team in the record,
        // which must hold at least one character; with no teams it falls back to the main player's
        // first character.
        if (selfInfos.Count > 0)
        {
            TopArenaOpponentCharacterInfo team = selfInfos[selfInfos.Count - 1];
            ArenaFightCharacterInfo character = team.GetOppoCharacters()[0];
            oldId = character.CharacterId;
            oldStageLevel = character.CharacterStageLevel;
            oldGrowthLevel = character.GrowthLevel;
        }
        else
        {
            Character mainCharacter = gameMgr.MainPlayer.CharacterList[0];
            oldId = mainCharacter.Info.CharId;
            oldStageLevel = mainCharacter.Stage;
            oldGrowthLevel = mainCharacter.GrowthLevel;
        }

        // Worked back to the score before this fight: a stored score of 1500 with a change of +30
        // gives 1470, and the grade below is taken from that 1470.
        int score = selfInfo.Score - info.ScoreChange;
        string scoreTemp = string.Format(LanUtil.GetLanStr(104529), score);
        int granding = TopArenaMgr.GetGrandingByScore(score);
        string gradingTemp = GetGrandingDescription(granding, LanUtil.GetLanStr(104530));
        selfStaticInfo.UpdateTopArenaInfo(selfInfo.PlayerName, selfInfo.PlayerLevel, selfInfo.ServerName, oldId, oldStageLevel, oldGrowthLevel, gradingTemp, scoreTemp);

        TopArenaFightersInfo oppoInfo = info.OppoCharacter;
        List<TopArenaOpponentCharacterInfo> oppoInfos = oppoInfo.GetOpponentCharacterInfos();
        // The opponent header is filled only when a SuperCaptain team is found; otherwise it keeps
        // its earlier contents.
        TopArenaOpponentCharacterInfo highestLevel = TopArenaMgr.GetOpponentTeam(oppoInfos, CharacterRarity.SuperCaptain);
        if (highestLevel != null)
        {
            ArenaFightCharacterInfo character = highestLevel.GetOppoCharacters()[0];
            gradingTemp = GetGrandingDescription(oppoInfo.Grade, LanUtil.GetLanStr(104530));
            scoreTemp = string.Format(LanUtil.GetLanStr(104529), oppoInfo.Score);
            opponentStaticInfo.UpdateTopArenaInfo(oppoInfo.PlayerName, oppoInfo.PlayerLevel, oppoInfo.ServerName, character.CharacterId,
                                                  character.CharacterStageLevel, character.GrowthLevel, gradingTemp, scoreTemp);
        }

        // Only an IsWin value of exactly 1 counts as a win; every other value shows the lose
        // badge.
        bool isWin = info.IsWin == 1;
        win.gameObject.SetActive(isWin);
        lose.gameObject.SetActive(!isWin);

        int scoreChange = info.ScoreChange;
        string changeScoreTemp = string.Empty;
        // A change of zero uses the gain template 104510 here, while the history list item formats
        // zero with the loss template.
        if ( scoreChange >= 0)
        {
            changeScoreTemp = string.Format(LanUtil.GetLanStr(104510), scoreChange);
        }
        else
        {
            changeScoreTemp = string.Format(LanUtil.GetLanStr(104511), Mathf.Abs(scoreChange));
        }

        // Unlike the header, this line shows the score after the fight followed by the formatted
        // change.
        labelScore.text = string.Format(LanUtil.GetLanStr(104509), selfInfo.Score, changeScoreTemp);

        UpdateRecordDetailItem(info);
    }

    /// <summary>
    /// Looks up the config row for the grade, localizes its LevelName key, and places that text
    /// into the given template as argument {0}.
    /// </summary>
    public static string GetGrandingDescription(int granding, string grandingTemp)
    {
        TopArenaConfig grandingConfig = TopArenaMgr.GetTopArenaConfig(granding);
        string desc = LanUtil.GetLanStr(grandingConfig.LevelName);
        return string.Format(grandingTemp, desc);
    }

    private void UpdateRecordDetailItem(TopArenaFightRecord recordInfo)
    {
        List<TopArenaOpponentCharacterInfo> myTeam = recordInfo.MyCharacter.GetOpponentCharacterInfos();
        List<TopArenaOpponentCharacterInfo> oppoTeam = recordInfo.OppoCharacter.GetOpponentCharacterInfos();
        for (int i = 0; i < characterList.Count; i ++)
        {
            TopArenaRecordDetailItem item = characterList[i];
            // Rows past the opponent's team count are hidden, and opponent teams past the row
            // count are not shown.
            bool show = i < oppoTeam.Count;
            if (show)
            {
                TopArenaOpponentCharacterInfo oppoInfo = oppoTeam[i];
                CharacterRarity type = (CharacterRarity)oppoInfo.Type;
                // Each opponent team is paired with the player's team of the same rarity type, so
                // rows follow the opponent's team order.
                TopArenaOpponentCharacterInfo selfInfo = TopArenaMgr.FindOpponentTeam(myTeam, type);
                item.UpdateRecordDetailInfo(selfInfo, oppoInfo);
            }

            item.gameObject.SetActive(show);
        }
    }
}
