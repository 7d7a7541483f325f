/*
 * Displays one boss of the advance trial. Init stores the boss id and fills in its name, newest
 * level and passed state. Depending on whether the boss is unlocked, it then shows either star
 * progress with portraits or a locked image with the condition that unlocks it. Static
 * AdvanceTrialMgr lookups supply config data, while the GameManager's AdvanceTrialMgr instance
 * supplies the player's progress. UpdateTopRankInfo shows the top-ranked player when rank info
 * exists, and OnClick raises SelectEvent with the stored boss id.
 */
using UnityEngine;

public class AdvanceTrialItem : MonoBehaviour {

    public PortraitController bossImg;
    public PortraitController bossBack;
    public GameObject pass;
    public UILabel labelAdvanceTrialName;
    public UILabel labelAdvanceTrialLevel;
    public UISprite advanceTrialNameRoot;
    public UILabel labelRecommendFightAbility;


    public UILabel labelTopRankPlayerName;
    public UILabel labelAdvanceTrialProgress;
    public GameObject hasTopAdvanceTrial;
    public GameObject noTopAdvanceTrial;

    public UILabel labelActiveCondition;
    public GameObject bossUnLockRoot;
    public GameObject bossLockRoot;

    public PortraitController lockedImg;

    public event Callback<int> SelectEvent;

    /// <summary>
    /// Set by Init and read by UpdateTopRankInfo and OnClick, so Init has to run first.
    /// </summary>
    private int _bossId;

    public int BossId
    {
        get
        {
            return _bossId;
        }
    }

	private void Awake ()
    {
        // Missing bindings are only logged under Global.DEBUG; Awake stops nothing, so Init uses
        // the fields either way.
        if (null == bossImg ||
            null == bossBack ||
            null == pass ||
            null == labelAdvanceTrialName ||

            null == bossLockRoot ||
            null == labelRecommendFightAbility ||
            null == labelAdvanceTrialLevel ||
            null == advanceTrialNameRoot ||

            null == labelTopRankPlayerName ||
            null == labelAdvanceTrialProgress ||
            null == bossUnLockRoot ||
            null == hasTopAdvanceTrial ||
            null == noTopAdvanceTrial ||
            null == labelActiveCondition ||
            
            null == lockedImg 
            )
        {
            if (Global.DEBUG)
            {
                Debug.LogError("AdvanceTrialItem component not bind!");
            }
        }
	}
    /// <summary>
    /// 初始化穿透某个Boss信息
    /// </summary>
    public void Init(int id)
    {
        _bossId = id;
        AdvanceTrialBossConfig bossConfig = AdvanceTrialMgr.GetAdvanceTrialBossConfig(_bossId);
        labelAdvanceTrialName.text = LanUtil.GetLanStr(bossConfig.LevelName);
        AdvanceTrialMgr mgr = Singleton<GameManager>.Instance.AdvanceTrialMgr; 

        // The label shows the level index of the newest level for this boss; for example, a newest
        // level with index 3 is formatted as level 3.
        int levelId = mgr.GetNewestAdvanceTrialId(_bossId);
        int levelIndex = AdvanceTrialMgr.GetLevelIndexByAdvanceTrialId(levelId);
        labelAdvanceTrialLevel.text = string.Format(LanUtil.GetLanStr((int)LanType.LAN_TYPE_ADVENTURE_DUNGEAN), levelIndex);
        
        bool isPassed = mgr.IsBossPassed(_bossId);
        // Recommended ability is shown only for bosses not yet passed, rounded up, so 1234.2
        // displays as 1235.
        if (isPassed)
        {
            pass.SetActive(true);
            labelRecommendFightAbility.gameObject.SetActive(false);

        }
        else
        {
            pass.SetActive(false);
            labelRecommendFightAbility.gameObject.SetActive(true);
            float recommendFightAbility = AdvanceTrialMgr.GetRecommendFightAbility(levelId);
            labelRecommendFightAbility.text = string.Format(LanUtil.GetLanStr((int)LanType.LAN_TYPE_ACTIVITY_FIGHT_ABILITY), Mathf.CeilToInt(recommendFightAbility));
        }
        bool isUnLocked = mgr.IsBossUnLocked(_bossId);
        if(isUnLocked)
        {
            bossLockRoot.SetActive(false);
            bossUnLockRoot.SetActive(true);
            
            // Progress shows rewarded stars over the boss's total, for example 5 of 9.
            int starCount = mgr.GetRewardedStarCount(_bossId);
            int totalCount = AdvanceTrialMgr.GetTotalStarCount(_bossId);
            labelAdvanceTrialProgress.text = string.Format(LanUtil.GetLanStr((int)LanType.LAN_TYPE_ADVENTURE_STAR_NUM), starCount, totalCount);
            bossBack.SetPortrait(PortraitController.ResourceConfigType.ResourceConfig,
                ResourceConfig.ResourceType.None, bossConfig.BackId, 0, 0, false);
            bossImg.SetPortraitByCharacterId(bossConfig.Opponent, 1, false);
        }
        else
        {
            bossLockRoot.SetActive(true);
            bossUnLockRoot.SetActive(false);
            int lockedImageId = AdvanceTrialMgr.GetAdvanceTrialSetting().LockedImage;
            lockedImg.SetPortrait(PortraitController.ResourceConfigType.ResourceConfig,
               ResourceConfig.ResourceType.None, lockedImageId, 0, 0, false);
            // ActiveCondition holds the level id that must be cleared; its boss name and level
            // index are formatted into the unlock hint.
            int preLevelId =  bossConfig.ActiveCondition;
            int lastBossId = AdvanceTrialMgr.GetBossIdByAdvanceTrialId(preLevelId);
            
            AdvanceTrialBossConfig lastBossConfig = AdvanceTrialMgr.GetAdvanceTrialBossConfig(lastBossId);
            string bossName = LanUtil.GetLanStr(lastBossConfig.LevelName);

            int preLevelIndex = AdvanceTrialMgr.GetLevelIndexByAdvanceTrialId(preLevelId);
            string lastBossLevelName = string.Format(LanUtil.GetLanStr((int)LanType.LAN_TYPE_ADVENTURE_DUNGEAN), preLevelIndex);

            labelActiveCondition.text = string.Format(LanUtil.GetLanStr((int)LanType.LAN_TYPE_BOSS_ACTIVITY_NEED),
                bossName, lastBossLevelName);
        }

        // Rank info is refreshed at the end of every Init and can also be refreshed on its own.
        UpdateTopRankInfo();
      
    }

    public void UpdateTopRankInfo()
    {
        AdvanceTrialMgr mgr = Singleton<GameManager>.Instance.AdvanceTrialMgr;
        AdvanceTrialRankInfo info = mgr.GetRankInfo(_bossId);
        // Null rank info means there is no top player yet, so the empty-state object is shown.
        if (info == null)
        {
            hasTopAdvanceTrial.SetActive(false);
            noTopAdvanceTrial.SetActive(true);
        }
        else
        {
            hasTopAdvanceTrial.SetActive(true);
            noTopAdvanceTrial.SetActive(false);

            int levelIndex = AdvanceTrialMgr.GetLevelIndexByAdvanceTrialId(info.AdvanceTrialId);
            // Shows the top player's name with the level index of their best level.
            labelTopRankPlayerName.text = string.Format(LanUtil.GetLanStr((int)LanType.LANTYPE_RANK), info.PlayerName, levelIndex);

        }
    }
    public void OnClick()
    {
        if (SelectEvent != null)
        {
            SelectEvent(_bossId);
        }
    }
}
