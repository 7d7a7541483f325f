/*
 * Fight detail panel, opened with a record id as its parameter. It looks up the record, then fills
 * the two player summary blocks, the win or lose banner, the score line and one row per opponent
 * team. The player's summary uses the first character of their last team, or the main player's
 * first character when the record lists no teams. The opponent block is filled only when the
 * opponent has a SuperCaptain team. Rows pair each opponent team with the player's team of the
 * same rarity through WarriorsMgr.FindOpponentTeam.
 */
using System.Collections.Generic;
using UnityEngine;

////////////////////////////////////////////////////////////////////////
// 强者战斗 - 战斗详情 /////////////////////////////////////////////////
////////////////////////////////////////////////////////////////////////
[RequireComponent(typeof(OpenClosePanel))]
public class WarriorsRecordDetailPanel : MonoBehaviour
{
    #region Public properties
    public WarriorsInfoController selfStaticInfo;
    public WarriorsInfoController opponentStaticInfo;
    public UILabel labelScore;
    public UISprite win;
    public UISprite lose;
    public List<WarriorsRecordDetailItem> characterList;
    #endregion

    #region Private properties
    private OpenClosePanel _openClosePanel;
    #endregion

    #region Monobehaviour methods
    private void Awake()
    {
        if (selfStaticInfo == null || opponentStaticInfo == null || labelScore == null || win == null || lose == null)
        {
            if (Global.DEBUG)
                Debug.LogError("WarriorsRecordDetailPanel component not bind!");
        }
        _openClosePanel = GetComponent<OpenClosePanel>();

        _openClosePanel.OnOpenStartEvent += OnPanelStartOpen;
    }
    private void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
        }
    }
    #endregion

    #region Private methods
    private void OnPanelStartOpen(object param)
    {
        // The parameter must be a boxed long; any other type throws when it is unboxed.
        long recordId = (long)param;
        GameManager gameManager = Singleton<GameManager>.Instance;
        WarriorsMgr mgr = gameManager.WarriorsMgr;
        TopArenaFightRecord recordInfo = mgr.GetFightRecord(recordId);
        // Unknown record: nothing is refreshed, and the panel keeps its previous contents.
        if (recordInfo == null)
            return;
        int moonerId = 0;
        int moonerStage = 0;
        var moonerGrowth = 0;
        TopArenaFightersInfo ownInfo = recordInfo.MyCharacter;
        List<TopArenaOpponentCharacterInfo> characterInfos = ownInfo.GetOpponentCharacterInfos();
        if (characterInfos.Count > 0)
        {
            // The portrait comes from the first character of the player's last team, so
            // GetOppoCharacters() must not be empty.
            var characterInfo = characterInfos[characterInfos.Count - 1];
            ArenaFightCharacterInfo firstCharacter = characterInfo.GetOppoCharacters()[0];
            moonerId = firstCharacter.CharacterId;
            moonerStage = firstCharacter.CharacterStageLevel;
            moonerGrowth = firstCharacter.GrowthLevel;
        }
        else
        {
            // Fallback portrait when the record lists no teams for the player; the main player
            // must own at least one character.
            Character character = gameManager.MainPlayer.CharacterList[0];
            moonerId = character.Info.CharId;
            moonerStage = character.Stage;
            moonerGrowth = character.GrowthLevel;
        }
        // ownInfo.Score is the score after the fight, so the earlier score is Score minus the
        // change. For example, 1200 after a +30 fight gives 1170.
        int beforeScore = ownInfo.Score - recordInfo.ScoreChange;
        string preRankingTips = string.Format(LanUtil.GetLanStr(104529), beforeScore);
        string playerRankingTips = null;
        // Grade 0 shows the unranked text instead of a number.
        if (ownInfo.Grade == 0)
        {
            playerRankingTips = LanUtil.GetLanStr(101264);
        }
        else
        {
            playerRankingTips = string.Format(LanUtil.GetLanStr(101263), ownInfo.Grade);
        }

        selfStaticInfo.UpdateTopArenaInfo(ownInfo.PlayerName, ownInfo.PlayerLevel, ownInfo.ServerName, moonerId, moonerStage, moonerGrowth,
                                            preRankingTips, playerRankingTips);

        TopArenaFightersInfo oppoInfo = recordInfo.OppoCharacter;
        List<TopArenaOpponentCharacterInfo> oppoInfos = oppoInfo.GetOpponentCharacterInfos();
        TopArenaOpponentCharacterInfo superInfo = WarriorsMgr.GetOpponentTeam(oppoInfos, CharacterRarity.SuperCaptain);
        // Without a SuperCaptain team the opponent block is not updated and keeps what it showed
        // before.
        if (superInfo != null)
        {
            ArenaFightCharacterInfo characterInfo = superInfo.GetOppoCharacters()[0];
            // The opponent's current score is shown directly, unlike the player's pre-fight score
            // above.
            preRankingTips = string.Format(LanUtil.GetLanStr(104529), oppoInfo.Score);
            if (oppoInfo.Grade == 0)
            {
                playerRankingTips = LanUtil.GetLanStr(101264);
            }
            else
            {
                playerRankingTips = string.Format(LanUtil.GetLanStr(101263), oppoInfo.Grade);
            }
            opponentStaticInfo.UpdateTopArenaInfo(oppoInfo.PlayerName, oppoInfo.PlayerLevel, oppoInfo.ServerName,
                                                    characterInfo.CharacterId, characterInfo.CharacterStageLevel, characterInfo.GrowthLevel,
                                                    preRankingTips, playerRankingTips);
        }

        // IsWin is stored as an int, and only 1 counts as a win.
        bool isWin = recordInfo.IsWin == 1;
        win.gameObject.SetActive(isWin);
        lose.gameObject.SetActive(!isWin);

        int changeScore = recordInfo.ScoreChange;
        string upOrDownTips = string.Empty;
        // Zero and gains use the up format, while losses use the down format with the absolute
        // value; for example, -15 shows 15.
        if (changeScore >= 0)
        {
            upOrDownTips = string.Format(LanUtil.GetLanStr(104510), changeScore);
        }
        else
        {
            upOrDownTips = string.Format(LanUtil.GetLanStr(104511), Mathf.Abs(changeScore));
        }
        labelScore.text = string.Format(LanUtil.GetLanStr(104509), ownInfo.Score, upOrDownTips);

        UpdateRecordDetailItem(recordInfo);
    }

    private void UpdateRecordDetailItem(TopArenaFightRecord recordInfo)
    {
        List<TopArenaOpponentCharacterInfo> ownInfos = recordInfo.MyCharacter.GetOpponentCharacterInfos();
        List<TopArenaOpponentCharacterInfo> oppoInfos = recordInfo.OppoCharacter.GetOpponentCharacterInfos();
        // Rows follow the opponent's team order, and rows past the opponent's team count are
        // hidden without being updated.
        for (int i = 0; i < characterList.Count; ++i)
        {
            WarriorsRecordDetailItem recordDetailItem = characterList[i];
            bool isHaveRecordDetailInfo = i < oppoInfos.Count;
            if (isHaveRecordDetailInfo)
            {
                TopArenaOpponentCharacterInfo opponentInfo = oppoInfos[i];
                CharacterRarity rarityType = (CharacterRarity)opponentInfo.Type;
                // ownInfo is null when the player had no team of that rarity, and the row then
                // shows the give-up state.
                TopArenaOpponentCharacterInfo ownInfo = WarriorsMgr.FindOpponentTeam(ownInfos, rarityType);
                recordDetailItem.UpdateRecordDetailInfo(ownInfo, opponentInfo);
            }
            recordDetailItem.gameObject.SetActive(isHaveRecordDetailInfo);
        }
    }
    #endregion
}
