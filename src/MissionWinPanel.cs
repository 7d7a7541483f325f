/*
 * Mission victory panel. When it starts opening it shows the player's level and experience bar,
 * and it also shows the lead fighter's portrait, a grid of reward icons and the star conditions
 * met for the cleared level. Its buttons replay the level, go home, go to level selection or start
 * the next level. Replay and next both pass through PlayLevel, which may ask for confirmation when
 * an assist character was used, and then through StartLevel, which checks health against the
 * battle cost. If the cleared level was the last of its scene, the next-level button moves to the
 * first level of the following scene, but only after checking that scene can be entered.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class MissionWinPanel : MonoBehaviour
{
    public PortraitController characters;
    public UISprite expProgressSp;
    public UILabel levelLbl;

    /// <summary>
    /// These arrays are parallel: label i and star object i describe the same condition, so
    /// passStars needs at least as many entries as starDesLabels.
    /// </summary>
    public UILabel[] starDesLabels;
    public GameObject[] passStars;

    public UIGrid gridReward;

    public UIButton againBtn;
    public UIButton homeBtn;
    public UIButton selectLevelBtn;
    public UIButton nextLevelBtn;

    private SystemType _type;
    private int _playLevel;
    private OpenClosePanel _selfOpenClosePanel;
    /// <summary>
    /// Pool of reward icons. The first child icon is the template for any extra icons cloned in
    /// UpdateReward.
    /// </summary>
    private System.Collections.Generic.List<ItemIconInfo> _rewardList = new System.Collections.Generic.List<ItemIconInfo>();

    public OpenClosePanel OpenClosePanel
    {
        get { return _selfOpenClosePanel; }
    }

    void Awake()
    {
        // If the portrait is missing, no open handler or button is bound and OpenClosePanel stays
        // null.
        if (characters == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("Bind Error: bind objects can not be null.");
            }
            return;
        }


        _selfOpenClosePanel = GetComponent<OpenClosePanel>();
        _selfOpenClosePanel.OnOpenStartEvent += OnOpenStart;
        BindEvent();
        InitStarPanel();
    }

    private void OnOpenStart(object param)
    {
        // Filled each time the panel starts opening rather than once in Awake, so it reads the
        // player's level at that moment.
        levelLbl.text = string.Format(LanUtil.GetLanStr(2419), Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerLevel);
        MainPlayer player = Singleton<GameManager>.Instance.MainPlayer;
        PlayerBaseInfo playerInfo = player.PlayerInfo;
        int currExp = playerInfo.Exp;
        int currPlayerLevel = playerInfo.PlayerLevel;
        PlayerLevelConfigs levelCfgs = Singleton<ConfigManager>.Instance.LevelConfig;
        PlayerLevelConfig levelCfg = levelCfgs.GetConfigById(currPlayerLevel);
        if(levelCfg != null)
        {
            // The fill is current exp over the exp of the current level's config. Example: 300 of
            // 1200 fills a quarter. With no config for the level, the bar keeps its previous fill.
            expProgressSp.fillAmount = (float)currExp / levelCfg.Exp;
        }
    }

    void OnDestroy()
    {
        if (_selfOpenClosePanel != null)
        {
            _selfOpenClosePanel.OnOpenStartEvent -= OnOpenStart;
        }
    }

    public void ShowAvatar()
    {
        FighterMin selfFigher = Singleton<GameManager>.Instance.BattlePrepareMgr.SelfGroup.FighterList[0];
        int characterId = selfFigher.Id;
        int skinStage = selfFigher.Stage;
        characters.SetPortraitByCharacterId(characterId, skinStage);
        characters.gameObject.SetActive(true);
    }

    public void UpdateReward(ItemInfo[] rewards)
    {
        _rewardList.Clear();
        // Children are gathered including inactive ones, so icons hidden by an earlier call are
        // reused before any clone is made.
        _rewardList.AddRange(GetComponentsInChildren<ItemIconInfo>(true));


        ItemIconInfo itemIcon;
        int i;
        for (i = 0; i < rewards.Length; i++)
        {
            // Example: with 3 pooled icons and 5 rewards, two clones are made from the first icon.
            // With 5 pooled and 3 rewards, icons 3 and 4 are hidden by the next loop. Any
            // non-empty reward list needs at least one icon in the hierarchy.
            if (i < _rewardList.Count)
            {
                itemIcon = _rewardList[i];
            }
            else
            {
                Transform clone = _rewardList[0].transform;
                itemIcon = Instantiate(_rewardList[0], clone.position, clone.rotation);
                // Clones are placed beside the template and given its local scale, so the grid
                // lays them out alike.
                itemIcon.transform.parent = clone.parent;
                itemIcon.transform.localScale = clone.localScale;
                _rewardList.Add(itemIcon);
            }

            itemIcon.gameObject.SetActive(true);
            itemIcon.SetItem(rewards[i].ItemId, rewards[i].ItemCount, null);
        }

        // i continues from the reward count, so only icons past the last reward are hidden.
        for (; i < _rewardList.Count; i++)
        {
            _rewardList[i].gameObject.SetActive(false);
        }

        gridReward.Reposition();
        // Besides laying out now, repositionNow asks the NGUI grid to lay out again on its next
        // update.
        gridReward.repositionNow = true;
    }

    private void OnPlayAgainClick()
    {
        _playLevel = Singleton<GameManager>.Instance.Mission.PreLevel;
        PlayLevel();
    }

    private void PlayLevel()
    {
        bool hasUsedAssistChracter = Singleton<GameManager>.Instance.AssistCharacterMgr.HasUsedAssistChracter;
        if (hasUsedAssistChracter)
        {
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

        int cost = 0;
        // Cost stays 0 for battle types other than mission and destiny, so the health check always
        // passes for them.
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
        MainSceneUIManager.SetCurSystem(SystemType.None, 0, 0);
        FinishBattle(true);
    }

    private void SelectLevel()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        BattleSystemType type = gameMgr.Battle.CurBattleSystemType;
        SystemType systemType = SystemType.None;
        int id = 0;
        if (type == BattleSystemType.Mission)
        {
            systemType = SystemType.Levels;
            // Level selection reopens at the current difficulty config's id for missions, and
            // destiny gets id 0.
            id = gameMgr.Mission.DifficultyConfig.Id;
        }
        else if (type == BattleSystemType.Destiny)
        {
            systemType = SystemType.Destiny;
        }

        MainSceneUIManager.SetCurSystem(systemType, id, 0);
        FinishBattle(true);
    }

    private void OnPlayNextLevelBtnClick()
    {
        PlayNextLevel();
    }

    private void PlayNextLevel()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        MissionMgr missionMgr = gameMgr.Mission;
        int preLevelId = missionMgr.PreLevel;
        // When the cleared level is the last of its scene, the next level is the first of the
        // following scene. If any of the three checks below matches, a tip is shown instead and
        // nothing starts.
        if (LevelConfigs.IsLastLevelOfScene(preLevelId))
        {
            SceneConfigs sceneCfgs = Singleton<ConfigManager>.Instance.Scene;
            int preSceneId = LevelConfigs.GetSceneIdByLevelId(preLevelId);
            int nextSceneId = sceneCfgs.GetNextScene(preSceneId);

            LevelSceneState sceneState = missionMgr.GetLevelSceneState(nextSceneId, missionMgr.Difficulty);

            AlertMgr alertMgr = Singleton<AlertMgr>.Instance;
            if (sceneState == LevelSceneState.NotMeetPrecondition)
            {
                string tip = LanUtil.GetLanStr(3817);
                alertMgr.OpenSimpleTips(tip);
                return;
            }
            else if (sceneState == LevelSceneState.PlayerLevelNotMeet)
            {
                // This tip is formatted with the player level the next scene requires.
                int reqLvl = MissionMgr.GetSceneRequiredLevel(nextSceneId);
                string tipFormat = LanUtil.GetLanStr(3804);
                string tip = string.Format(tipFormat, reqLvl);
                alertMgr.OpenSimpleTips(tip);
                return;
            }
            else if (sceneState == LevelSceneState.LowerDifficultySceneNotPass)
            {
                string tipFormat = LanUtil.GetLanStr(3816);
                // This tip is formatted with the next scene's id.
                string tip = string.Format(tipFormat, nextSceneId);
                alertMgr.OpenSimpleTips(tip);
                return;
            }
            SceneConfig nextSceneCfg = sceneCfgs.GetConfigById(nextSceneId);
            _playLevel = nextSceneCfg.GetFirstLevel().Id;
        }
        else
        {
            // Within a scene, the next level id is the previous id plus one. Example: clearing
            // 1005 plays 1006.
            _playLevel = preLevelId + 1;
        }

        // The next level passes through the same assist confirmation and health check as replay.
        PlayLevel();
    }

    private void FinishBattle(bool isEnd)
    {
        BattleMgr battleMgr = Singleton<GameManager>.Instance.Battle;
        if (battleMgr.IsInBattle)
        {
            battleMgr.EndBattle(isEnd);
        }
    }

    private void BindEvent()
    {
        EventDelegate.Add(againBtn.onClick, OnPlayAgainClick);
        EventDelegate.Add(homeBtn.onClick, ReturnToMain);
        EventDelegate.Add(selectLevelBtn.onClick, SelectLevel);
        EventDelegate.Add(nextLevelBtn.onClick, OnPlayNextLevelBtnClick);
    }

    private void InitStarPanel()
    {
        Material desaturateMat = Singleton<UIManager>.Instance.DesaturateMaterial;
        for (int i = 0; i < starDesLabels.Length; i++)
        {
            // Every star starts visible with gradients off, and SetStars later leaves only the
            // earned ones shown.
            starDesLabels[i].applyGradient = false;
            passStars[i].SetActive(true);
        }
    }

    public void SetStars(List<int> starList)
    {
        MissionMgr missionMgr = Singleton<GameManager>.Instance.Mission;

        for (int i = 0; i < starDesLabels.Length; i++)
        {
            // starList holds zero-based indices of earned stars. Example: {0, 2} lights stars 0
            // and 2 and greys label 1.
            bool isPassedStar = starList.Contains(i);
            starDesLabels[i].color = isPassedStar ? Color.white : Color.grey;
            passStars[i].SetActive(isPassedStar);
        }

        LevelDifficultyConfig difficultyConfig = Singleton<ConfigManager>.Instance.LevelDifficulty.GetLevelDifficutyConfig(missionMgr.PreLevel, (int)missionMgr.Difficulty);
        EvaluateCondition[] allStars = difficultyConfig.EvaluateStar;
        // Description text ids come from level setting config 1, indexed by condition type minus
        // one, so type 1 uses StarString[0].
        int[] starDesIds = Singleton<ConfigManager>.Instance.LevelSetting.GetConfigById(1).StarString;
        int starDesId = 0;
        // Labels are filled once per condition of the level, and each text is formatted with that
        // condition's count. Labels beyond the condition count keep their earlier text.
        for (int j = 0; j < allStars.Length; j++)
        {
            starDesId = starDesIds[allStars[j].type - 1];
            starDesLabels[j].text = string.Format(LanUtil.GetLanStr(starDesId), allStars[j].count);
        }
    }
}
