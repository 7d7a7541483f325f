/*
 * One row of the guild instance damage ranking. Init fills it from a damage entry and its
 * zero-based position. If the player is still a guild member, it shows their member details;
 * otherwise it shows placeholder text. It also shows the damage as a share of the boss monster's
 * configured HP, and a rank reward when the activity config lists one for that position. A click
 * opens the single-entry panel for members only.
 */
using UnityEngine;
using System;

public class DamageRankingInfo : MonoBehaviour {
	public CharacterHeadIcon headIcon;
	public UILabel playerNameAndLevelLabel;
	public UILabel fightPowerLabel;
	public UILabel totalDamageLabel;
	public UILabel extraRewardLabel;
    public UILabel extraRewardRootLabel;
    public UILabel rankLabel;
    public UILabel totalChallengeTimes;
    public OpenClosePanel singlePanel;

    int _index;
    long _playerId;
    bool _isExistGangMember;

    #region Property show
    public int Index
    {
        get
        {
            return _index;
        }
    }
    #endregion
    #region Built-In

    void Awake()
    {
        if (headIcon == null || playerNameAndLevelLabel == null || fightPowerLabel == null || totalDamageLabel == null || extraRewardLabel == null || singlePanel == null || extraRewardRootLabel == null || rankLabel == null || totalChallengeTimes == null)
        {
            if (Global.DEBUG) Debug.LogError("DamageRankingInfo component not bind!");
            return;
        }
    }
    #endregion

    #region Event Handler
    void OnClick() {
        // Non-members get a tip instead, because the single panel looks the player's level up in
        // the guild member list.
        if(_isExistGangMember) {
            singlePanel.Open(false, _playerId);
        } else {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4854));
        }
    }
	#endregion

	#region Help Method

	public void Init(int activityId, GangInstanceDamageInfo info, int index) 
	{
		_index = index;
        _playerId = info.PlayerId;

        ConfigManager config = Singleton<ConfigManager>.Instance;
		GangInstanceConfig gangInstanceConfig = config.GangInstancesConfig.GetConfigById(activityId);
		int levelID = gangInstanceConfig.LevelId;
		int monsterID = gangInstanceConfig.MonsterID;
		long monsterDefaultHP = config.MonsterConfig.GetConfigById(monsterID).Hp;

        GangManager gangMgr = GameManager.Instance.GangMgr;
        _isExistGangMember = gangMgr.IsGangMemberExist(_playerId);
        if(_isExistGangMember) {
            GangMemberInfo gangMemberInfo = gangMgr.GetGangMemberInfoByPlayerID(_playerId);
            headIcon.UpdateHead(gangMemberInfo.Character, gangMemberInfo.StageLevel, gangMemberInfo.GrowthLevel);
            playerNameAndLevelLabel.text = string.Format(LanUtil.GetLanStr(4856), gangMemberInfo.Name, gangMemberInfo.Level);
            fightPowerLabel.text = string.Format(LanUtil.GetLanStr(4643), gangMemberInfo.FightPower);
        } else {
            // For a former member, the head uses the character fields stored in the damage entry
            // itself.
            headIcon.UpdateHead(info.CharacterId, info.CharacterStageLevel, info.CharacterGrowthLevel, false);
            playerNameAndLevelLabel.text = LanUtil.GetLanStr(4854);
            fightPowerLabel.text = LanUtil.GetLanStr(4855);
        }

		// Divides the entry's Hp by the monster's full HP as floats. For example, 2500 against
		// 10000 gives 0.25.
		float percent = (float)info.Hp / (float)monsterDefaultHP;
		totalDamageLabel.text = string.Format(LanUtil.GetLanStr(4681), percent);

		int[] rewards = config.GangInstancesConfig.GetConfigById (activityId).RankReward;
        // Rewards are indexed by zero-based position. With 3 rewards, positions 0 to 2 show one,
        // and from position 3 on the reward label is hidden.
        bool isExistExtraReward = _index < rewards.Length;
		if(isExistExtraReward) {
            extraRewardLabel.text = string.Format(LanUtil.GetLanStr(4682), rewards[_index]);
        }
        extraRewardRootLabel.gameObject.SetActive(isExistExtraReward);
        // The displayed rank is one-based, so index 0 shows as rank 1.
        rankLabel.text = string.Format(LanUtil.GetLanStr(4719), _index + 1);
        totalChallengeTimes.text = string.Format(LanUtil.GetLanStr(4720), info.ChallengeNum);
    }


	#endregion
}
