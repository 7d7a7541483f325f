/*
 * Runs the gang-battle result screens through chains of OpenClosePanel events. On a win: the win
 * panel opens, then the reward panel with the winning award, then the button area. On a loss: the
 * lose panel opens, then the reward panel with the failing award, which the player can close; when
 * it closes, the increase panel opens, and when that has opened, the button area follows. Handlers
 * are attached when the battle ends, and all of them are detached when the button area opens or on
 * destroy.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof (OpenClosePanel))]
public class GangBattleWinController : MonoBehaviour
{
    public MissionWinPanel winPanel;
    public RewardItemPanel rewardItemPanel;
    public ButtonAreaPanel buttonAreaPanel;
    public LosePanel losePanel;
    public IncreaseApproachPanel increasePanel;

    private OpenClosePanel _selfOpenClosePanel;
    private List<RewardItem> _reward = new List<RewardItem>();
    
    private void Awake()
    {
        // Only the reward panel and button area are checked; a failed check returns before
        // subscribing, which leaves the controller inactive.
        if (rewardItemPanel == null
            || buttonAreaPanel == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("Bind Error: bind objects can not be null.");
            }
            return;
        }

        _selfOpenClosePanel = GetComponent<OpenClosePanel>();
        Singleton<GameManager>.Instance.GangBattleMgr.GangBattleFinishedEvent += OnGangBattleFinished;
    }
	
    private void OnDestroy()
    {
        UnsubscribePanelEvent();

        GameManager gameManager = Singleton<GameManager>.Instance;
        if (gameManager != null)
        {
            gameManager.GangBattleMgr.GangBattleFinishedEvent -= OnGangBattleFinished;
        }
    }

    private void UnsubscribePanelEvent()
    {
        if (winPanel != null)
        {
            winPanel.OpenClosePanel.OnOpenFinishedEvent -= OpenRewardItemPanel;
        }

        if (rewardItemPanel != null && rewardItemPanel.OpenClosePanel != null)
        {
            rewardItemPanel.OpenClosePanel.OnOpenFinishedEvent -= OpenButtonAreaPanel;
            rewardItemPanel.OpenClosePanel.OnCloseFinishedEvent -= OpenIncreasePanel;
        }

        if (losePanel != null)
        {
            losePanel.OpenClosePanel.OnOpenFinishedEvent -= OpenRewardItemPanel;
        }

        if (increasePanel != null)
        {
            increasePanel.OpenClosePanel.OnOpenFinishedEvent -= OpenButtonAreaPanel;
        }
    }

    private void OnGangBattleFinished(bool isSuccess)
    {
        _selfOpenClosePanel.OpenPanel();
        if (isSuccess)
        {
            winPanel.OpenClosePanel.OnOpenFinishedEvent += OpenRewardItemPanel;
            rewardItemPanel.OpenClosePanel.OnOpenFinishedEvent += OpenButtonAreaPanel;
            OpenWinPanel();
        }
        else
        {
            losePanel.OpenClosePanel.OnOpenFinishedEvent += OpenRewardItemPanel;
            // On a loss the chain waits for the reward panel to close rather than open; the player
            // closes it with the close trigger that OpenRewardItemPanel enables for a loss.
            rewardItemPanel.OpenClosePanel.OnCloseFinishedEvent += OpenIncreasePanel;
            increasePanel.OpenClosePanel.OnOpenFinishedEvent += OpenButtonAreaPanel;
            OpenLosePanel();
        }
    }

    private void OpenIncreasePanel()
    {
        increasePanel.OpenClosePanel.OpenPanel();
    }

    private void OpenLosePanel()
    {
        losePanel.ShowAvatar();
        losePanel.OpenClosePanel.OpenPanel();
    }

    private void OpenWinPanel()
    {
        winPanel.ShowAvatar();
        winPanel.OpenClosePanel.OpenPanel();
    }

    private void OpenRewardItemPanel()
    {
        GangBattleSetting gangBattleSetting = GangBattleMgr.GetGangBattleSetting();
        bool isSuccess = Singleton<GameManager>.Instance.GangBattleMgr.IsGangBattleSuccess;
        _reward.Clear();
        // Example: a win copies WinningAward and uses title string 4550; a loss copies
        // FailingAward, uses 4551 and enables the close trigger.
        _reward.AddRange(isSuccess ? gangBattleSetting.WinningAward : gangBattleSetting.FailingAward);

        string stageResult = isSuccess ? LanUtil.GetLanStr(4550) : LanUtil.GetLanStr(4551);
        rewardItemPanel.SetReward(_reward, stageResult);
        rewardItemPanel.EnableCloseTrigger = !isSuccess;
        rewardItemPanel.OpenClosePanel.OpenPanel();
    }

    private void OpenButtonAreaPanel()
    {
        Singleton<ScreenRecordMgr>.Instance.StopRecording();
        buttonAreaPanel.SetButtons(false, true, SystemType.GangBattle, false);
        buttonAreaPanel.OpenClosePanel.OpenPanel();
        // Detaching here stops the chain and keeps a later battle from stacking handlers on top of
        // these.
        UnsubscribePanelEvent();
    }
}
