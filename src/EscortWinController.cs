/*
 * Runs the escort-battle result screens as chains of OpenClosePanel events. On a win, the win
 * panel finishing its opening opens the reward panel, and that panel finishing opens the button
 * area. On a loss, the lose panel opens the increase panel, and that panel finishing opens the
 * button area. Handlers are attached when the battle ends and detached once the button area opens,
 * or on destroy, so each battle adds only one set.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof (OpenClosePanel))]
public class EscortWinController : MonoBehaviour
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
        if (winPanel == null
            || rewardItemPanel == null
            || buttonAreaPanel == null
            || losePanel == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("Bind Error: bind objects can not be null.");
            }
            return;
        }

        _selfOpenClosePanel = GetComponent<OpenClosePanel>();
        Singleton<GameManager>.Instance.EscortMgr.EscortBattleFinishedEvent += OnGangBattleFinished;
    }
	
    private void OnDestroy()
    {
        UnsubscribePanelEvent();

        GameManager gameManager = Singleton<GameManager>.Instance;
        if (gameManager != null)
        {
            gameManager.EscortMgr.EscortBattleFinishedEvent -= OnGangBattleFinished;
        }
    }

    private void UnsubscribePanelEvent()
    {
        // Each removal is guarded so it can run from OnDestroy after references are gone; removing
        // a handler that was never attached does nothing.
        if (winPanel != null)
        {
            winPanel.OpenClosePanel.OnOpenFinishedEvent -= OpenRewardItemPanel;
        }

        if (rewardItemPanel != null && rewardItemPanel.OpenClosePanel != null)
        {
            rewardItemPanel.OpenClosePanel.OnOpenFinishedEvent -= OpenFinishBattlePanel;
        }

        if (losePanel != null)
        {
            losePanel.OpenClosePanel.OnOpenFinishedEvent -= OpenIncreasePanel;
        }

        if (increasePanel != null)
        {
            increasePanel.OpenClosePanel.OnOpenFinishedEvent -= OpenFinishBattlePanel;
        }
    }

    private void OnGangBattleFinished(bool isSuccess)
    {
        _selfOpenClosePanel.OpenPanel();
        if (isSuccess)
        {
            // The chain is attached before the first panel starts opening, so its open-finished
            // event reaches the next step.
            winPanel.OpenClosePanel.OnOpenFinishedEvent += OpenRewardItemPanel;
            rewardItemPanel.OpenClosePanel.OnOpenFinishedEvent += OpenFinishBattlePanel;
            OpenWinPanel();
        }
        else
        {
            losePanel.OpenClosePanel.OnOpenFinishedEvent += OpenIncreasePanel;
            increasePanel.OpenClosePanel.OnOpenFinishedEvent += OpenFinishBattlePanel;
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
        EscortMgr escortMgr = Singleton<GameManager>.Instance.EscortMgr;
        // The result is read again from EscortMgr, and the close trigger is enabled only when it
        // reports a loss. The rewards are the robbery reward, copied into a reused list that is
        // cleared first and titled with language string 101544.
        bool isSuccess = escortMgr.IsBattleSuccess;
        _reward.Clear();
        _reward.AddRange(escortMgr.RobReward);
        rewardItemPanel.SetReward(_reward, LanUtil.GetLanStr(101544));
        rewardItemPanel.EnableCloseTrigger = !isSuccess;
        rewardItemPanel.OpenClosePanel.OpenPanel();
    }

    private void OpenFinishBattlePanel()
    {
        Singleton<ScreenRecordMgr>.Instance.StopRecording();
        buttonAreaPanel.SetButtons(false, true, SystemType.Escort, false);
        buttonAreaPanel.OpenClosePanel.OpenPanel();
        // Detaching here ends the chain, so a later battle's subscriptions do not stack on these.
        UnsubscribePanelEvent();
    }
}
