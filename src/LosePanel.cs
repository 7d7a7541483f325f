/*
 * Fills the defeat panel with the lead fighter's portrait and wires its three buttons: play again,
 * home and select level. Play again re-reads the previous mission level and asks for confirmation
 * when an assist character was used. It then checks the player's health against the cost of the
 * current battle type before restarting. Home and select level set the main scene's target system,
 * then end the battle if one is still running. SoulTrialShow is a second display mode that shows a
 * given portrait and hides every button.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class LosePanel : MonoBehaviour
{
    public PortraitController characterInfos;
    public UIButton againBtn;
    public UIButton homeBtn;
    public UIButton selectLevelBtn;

    private OpenClosePanel _selfOpenClosePanel;
    /// <summary>
    /// Level id to restart, taken from the mission manager's previous level when play again is
    /// clicked.
    /// </summary>
    private int _playLevel;

    public OpenClosePanel OpenClosePanel
    {
        get { return _selfOpenClosePanel; }
    }

    void Awake()
    {
        // Without the portrait reference no buttons are bound and OpenClosePanel stays null, so
        // callers that subscribe through it need this set.
        if (characterInfos == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("Bind Error: bind objects can not be null.");
            }
            return;
        }


        _selfOpenClosePanel = GetComponent<OpenClosePanel>();
        BindEvent();
    }


    public void ShowAvatar()
    {
        // Takes the first fighter of the player's prepared group, so the group must hold at least
        // one fighter.
        FighterMin selfFigher = Singleton<GameManager>.Instance.BattlePrepareMgr.SelfGroup.FighterList[0];
        int characterId = selfFigher.Id;
        int skinStage = selfFigher.Stage;
        characterInfos.SetPortraitByCharacterId(characterId, skinStage);
        characterInfos.gameObject.SetActive(true);

        // Again only where RestartLevelUtility restarts the battle: story levels and destiny.
        BattleSystemType type = Singleton<GameManager>.Instance.Battle.CurBattleSystemType;
        againBtn.gameObject.SetActive(type == BattleSystemType.Mission || type == BattleSystemType.Destiny);
        homeBtn.gameObject.SetActive(true);
        selectLevelBtn.gameObject.SetActive(true);
    }

    public void SoulTrialShow(int characterId, int stage)
    {
        characterInfos.SetPortraitByCharacterId(characterId, stage);
        characterInfos.gameObject.SetActive(true);
        againBtn.gameObject.SetActive(false);
        homeBtn.gameObject.SetActive(false);
        selectLevelBtn.gameObject.SetActive(false);
    }

    private void OnPlayAgainClick()
    {
        // Play again always targets the mission manager's previous level, whatever the current
        // battle type.
        _playLevel = Singleton<GameManager>.Instance.Mission.PreLevel;
        PlayLevel();
    }

    private void PlayLevel()
    {
        bool hasUsedAssistChracter = Singleton<GameManager>.Instance.AssistCharacterMgr.HasUsedAssistChracter;
        if (hasUsedAssistChracter)
        {
            // When an assist character was used, the restart waits for the yes/no answer, and
            // declining does nothing.
            Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(LanUtil.GetLanStr(3819), PlayLevelConfirm);
        }
        else
        {
            StartLevel();
        }
    }

    private void PlayLevelConfirm(bool isTrue)
    {
        if (!isTrue)
        {
            return;
        }

        StartLevel();
    }

    private void StartLevel()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;

        // Cost stays 0 for battle types other than mission and destiny, so the health check always
        // passes for them. Example: health 5 against a mission cost of 6 shows the tip and does
        // not restart.
        int cost = 0;
        BattleSystemType type = gameMgr.Battle.CurBattleSystemType;
        if (type == BattleSystemType.Mission)
        {
            MissionMgr missionMgr = gameMgr.Mission;
            LevelDifficultyConfig config = Singleton<ConfigManager>.Instance.LevelDifficulty.GetLevelDifficutyConfig(_playLevel, (int)missionMgr.Difficulty);
            cost = config.Cost;
        }
        else if (type == BattleSystemType.Destiny)
        {
            DestinyMgr destinyMgr = gameMgr.DestinyMgr;
            DestinyFightConfig fightConfig = DestinyMgr.GetDestinyFightConfig(destinyMgr.CharacterId, destinyMgr.FightDifficult);
            cost = fightConfig.Cost;
        }

        if (gameMgr.MainPlayer.PlayerInfo.Health < cost)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(2317));
        }
        else
        {
            RestartLevelUtility.Restart(_playLevel);
        }
    }

    private void ReturnToMain()
    {
        // The target system is set before the battle is ended, and id 0 is passed since no system
        // is chosen.
        MainSceneUIManager.SetCurSystem(SystemType.None, 0, 0);
        FinishBattle(true);
    }

    private void SelectLevel()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        BattleSystemType type = gameMgr.Battle.CurBattleSystemType;
        SystemType systemType = SystemType.None;
        int id = 0;
        // Mission battles go back to the level list at the current difficulty config's id, and
        // destiny battles go to destiny with id 0. Any other type gets SystemType.None, the same
        // as home.
        if (type == BattleSystemType.Mission)
        {
            systemType = SystemType.Levels;
            id = gameMgr.Mission.DifficultyConfig.Id;
        }
        else if (type == BattleSystemType.Destiny)
        {
            systemType = SystemType.Destiny;
        }

        MainSceneUIManager.SetCurSystem(systemType, id, 0);
        FinishBattle(true);
    }

    private void FinishBattle(bool isEnd)
    {
        BattleMgr battleMgr = Singleton<GameManager>.Instance.Battle;
        // EndBattle is skipped when no battle is running, so a second click does not end it again.
        if (battleMgr.IsInBattle)
        {
            battleMgr.EndBattle(isEnd);
        }
    }

    private void BindEvent()
    {
        // Handlers are added once in Awake, and this class never removes them.
        EventDelegate.Add(againBtn.onClick, OnPlayAgainClick);
        EventDelegate.Add(homeBtn.onClick, ReturnToMain);
        EventDelegate.Add(selectLevelBtn.onClick, SelectLevel);
    }
}
