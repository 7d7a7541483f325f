/*
 * Shows the memory road result when the memory road manager reports a finish, chaining panels
 * through their open callbacks. On a win, the win panel opens after delayOpenTime of unscaled
 * time, and its open callback opens the reward panel with the manager's reward items. The reward
 * panel's open callback then opens the button area. On a loss, the lose and increase panels open
 * together, and the lose panel's open callback opens the button area. All panel handlers are
 * removed when the button area opens.
 */
using DG.Tweening;
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class MemoryRoadWinController : MonoBehaviour
{
    public MissionWinPanel winPanel;
    public RewardItemPanel rewardItemPanel;
    public ButtonAreaPanel buttonAreaPanel;
    public System.Collections.Generic.List<EventDelegate> BeforePanelOpenEvent;
    public System.Collections.Generic.List<EventDelegate> FirstPanelOpenEvent;
    public LosePanel losePanel;
    public IncreaseApproachPanel increasePanel;
    public float delayOpenTime;
    public float starsPanelOpenDelay;

    private OpenClosePanel _selfOpenClosePanel;

    void Awake()
    {
        // Only these two references are checked. If either is missing, the controller never
        // subscribes to the manager.
        if (rewardItemPanel == null || buttonAreaPanel == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("Bind Error: bind objects can not be null.");
            }
            return;
        }

        _selfOpenClosePanel = GetComponent<OpenClosePanel>();
        Singleton<GameManager>.Instance.MemoryRoadMgr.MemoryRoadFinishedEvent += OnMemoryRoadFinished;
    }

    void OnDestroy()
    {
        UnsubscribePanelEvent();
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            MemoryRoadMgr memoryRoadMgr = gameMgr.MemoryRoadMgr;
            // Unsubscribing from the manager keeps a destroyed controller from receiving later
            // results.
            memoryRoadMgr.MemoryRoadFinishedEvent -= OnMemoryRoadFinished;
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
        }

        if (losePanel != null)
        {
            losePanel.OpenClosePanel.OnOpenFinishedEvent -= OpenButtonAreaPanel;
        }
    }

    private void OnMemoryRoadFinished(bool isSuccess)
    {
        _selfOpenClosePanel.OpenPanel();

        if (isSuccess)
        {
            winPanel.OpenClosePanel.OnOpenFinishedEvent += OpenRewardItemPanel;
            rewardItemPanel.OpenClosePanel.OnOpenFinishedEvent += OpenButtonAreaPanel;
            // Player closing is turned off before the panel opens, so the chain moves on from its
            // open callback rather than waiting for a close.
            rewardItemPanel.EnableCloseTrigger = false;

            OpenWinPanel();
        }
        else
        {
            losePanel.ShowAvatar();
            losePanel.OpenClosePanel.OnOpenFinishedEvent += OpenButtonAreaPanel;
            losePanel.OpenClosePanel.OpenPanel();
            increasePanel.OpenClosePanel.OpenPanel();
        }
    }

    private void OpenWinPanel()
    {
        winPanel.ShowAvatar();
        Singleton<TimerEventMgr>.Instance.Add(delayOpenTime, winPanel.OpenClosePanel.OpenPanel, TimeType.Unscaled);
        // Runs right after the open is scheduled, which is still ahead of the deferred open
        // itself.
        EventDelegate.Execute(BeforePanelOpenEvent);
    }

    private void OpenRewardItemPanel()
    {
        System.Collections.Generic.List<ItemInfo> reward = Singleton<GameManager>.Instance.MemoryRoadMgr.RewardItems;

        // Unlike the plain SetReward call, the reward list is given a localized title string here.
        rewardItemPanel.SetReward(reward, LanUtil.GetLanStr(103204));
        rewardItemPanel.OpenClosePanel.OpenPanel();
    }

    private void OpenButtonAreaPanel()
    {
        Singleton<ScreenRecordMgr>.Instance.StopRecording();
        buttonAreaPanel.SetButtons(btnEnabled: false, okBtnEnabled: true, SystemType.MemoryRoad, false);
        buttonAreaPanel.OpenClosePanel.OpenPanel();
        // Removing the handlers after each chain keeps the next result from adding a second copy
        // of each.
        UnsubscribePanelEvent();
    }
}
