/*
 * Shows the result of a gang activity boss fight when GangActivityMgr raises its finished event.
 * It opens the challenge panel with the player's damage, rank and the boss's overall damage ratio,
 * adds the reward lists, and then opens the button area. There is no win or loss branch: every
 * finish follows the same path.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof (OpenClosePanel))]
public class GangActivityFinishedController : MonoBehaviour
{
    public ChallengePanel challengePanel;
    public ButtonAreaPanel buttonAreaPanel;

    private OpenClosePanel _selfOpenClosePanel;
    private List<ItemInfo> _rewards;

    private void Awake()
    {
        if (challengePanel == null
            || buttonAreaPanel == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("Bind Error: bind objects can not be null.");
            }
            return;
        }

        _selfOpenClosePanel = GetComponent<OpenClosePanel>();
        Singleton<GameManager>.Instance.GangActivityMgr.OnGangActivityBattleFinishedEvent += OnGangActivityFinished;
    }

    private void OnDestroy()
    {
        GameManager gameManager = Singleton<GameManager>.Instance;
        if (gameManager != null)
        {
            gameManager.GangActivityMgr.OnGangActivityBattleFinishedEvent -= OnGangActivityFinished;
        }
    }

    private void OnGangActivityFinished()
    {
        _selfOpenClosePanel.OpenPanel();
        challengePanel.ShowAvatar();

        SetDamageInfo();

        GangActivityMgr gangActivityMgr = Singleton<GameManager>.Instance.GangActivityMgr;
        _rewards = gangActivityMgr.RewardItems;
        List<ItemInfo> killRewardItems = gangActivityMgr.KillReward;
        // Instance rewards are shown only when present, and kill rewards whenever they are
        // non-empty, with or without instance rewards. KillReward is expected to be non-null,
        // because its Count is read in both branches.
        if (_rewards != null && _rewards.Count > 0)
        {
            challengePanel.SetFbReward(_rewards);
            if (killRewardItems.Count > 0)
            {
                challengePanel.SetKillReward(killRewardItems);
            }
        }
        else if (killRewardItems.Count > 0)
        {
            challengePanel.SetKillReward(killRewardItems);
        }

        OpenButtonAreaPanel();
    }

    private void SetDamageInfo()
    {
        GangActivityMgr gangActivityMgr = Singleton<GameManager>.Instance.GangActivityMgr;
        long playerId = Singleton<GameManager>.Instance.GangMgr.SelfMemberInfo.PlayerId;
        // The manager's list index plus one, so index 0 becomes rank 1.
        int damageIndex = gangActivityMgr.GetDamageListIndexByPlayerId(playerId) + 1;

        GangInstanceInfo gangInstanceInfo = gangActivityMgr.CurActivityInfo.Info;
        int bossId = GangActivityMgr.GetActivityBoss(gangInstanceInfo.InstanceId);
        MonsterConfig bossConfig = Singleton<ConfigManager>.Instance.MonsterConfig.GetConfigById(bossId);
        // Share of the boss's configured HP that is gone; the float cast makes this a
        // floating-point division. Example: a configured HP of 10000 with 2500 left gives 0.75.
        float percent = 1f - gangInstanceInfo.Hp / (float) bossConfig.Hp;
        // Damage since the activity started, measured from the boss's initial HP and clamped at 0
        // if current HP is higher. Example: 6000 at the start and 2500 now gives 3500.
        int damageValue = Mathf.Max(0, gangActivityMgr.BossInitHp - gangInstanceInfo.Hp);

        challengePanel.SetChallengePanel(damageValue, damageIndex, percent);
        challengePanel.OpenClosePanel.OpenPanel();
    }
    
    private void OpenButtonAreaPanel()
    {
        Singleton<ScreenRecordMgr>.Instance.StopRecording();
        buttonAreaPanel.SetButtons(false, true, SystemType.GangInstance, false);
        buttonAreaPanel.OpenClosePanel.OpenPanel();
    }
}
