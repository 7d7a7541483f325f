/*
 * Drives the result panels after an endless-dungeon battle. On UnlimitMgr.UnlimitFinishedEvent it
 * opens itself. A win opens the win panel after a delay; its opening shows the reward panel, whose
 * opening shows the button area. A loss opens the lose panel, whose opening shows the button area,
 * together with the increase panel. OpenButtonAreaPanel stops screen recording, removes the step
 * subscriptions and may show a special reward.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 无尽副本战斗胜利面板状态机
/// 2016/7/29
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class UnlimitWinController : MonoBehaviour
{
    public MissionWinPanel winPanel;
    public RewardItemPanel rewardItemPanel;
    public ButtonAreaPanel buttonAreaPanel;
    public List<EventDelegate> BeforePanelOpenEvent;
    public List<EventDelegate> FirstPanelOpenEvent;
    public LosePanel losePanel;
    public IncreaseApproachPanel increasePanel;
    public float delayOpenTime;

    private OpenClosePanel _selfOpenClosePanel;

    void Awake()
    {
        // A missing binding makes Awake return before subscribing, so finished battles are then
        // ignored.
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

        UnlimitMgr unlimitMgr = Singleton<GameManager>.Instance.UnlimitMgr;
        unlimitMgr.UnlimitFinishedEvent += OnUnlimitFinished;
    }

    void OnDestroy()
    {
        UnsubscribePanelEvent();

        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.UnlimitMgr.UnlimitFinishedEvent -= OnUnlimitFinished;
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

    private void OnUnlimitFinished(bool isSuccess)
    {
        _selfOpenClosePanel.OpenPanel();

        if (isSuccess)
        {
            winPanel.OpenClosePanel.OnOpenFinishedEvent += OpenRewardItemPanel;
            rewardItemPanel.OpenClosePanel.OnOpenFinishedEvent += OpenButtonAreaPanel;
            // The reward panel gets no close trigger here, because the button area follows its
            // opening rather than its closing.
            rewardItemPanel.EnableCloseTrigger = false;

            OpenWinPanel();
        }
        else
        {
            losePanel.ShowAvatar();
            losePanel.OpenClosePanel.OnOpenFinishedEvent += OpenButtonAreaPanel;

            losePanel.OpenClosePanel.OpenPanel();

            // 无尽副本中的通关失败界面中增加增进血脉的引导
            increasePanel.OpenClosePanel.OpenPanel();
        }
    }

    private void OpenWinPanel()
    {
        winPanel.ShowAvatar();

        // The win panel opens after delayOpenTime unscaled seconds. The timer is scheduled before
        // BeforePanelOpenEvent runs.
        Singleton<TimerEventMgr>.Instance.Add(delayOpenTime, winPanel.OpenClosePanel.OpenPanel, TimeType.Unscaled);
        EventDelegate.Execute(BeforePanelOpenEvent);
    }

    private void OpenRewardItemPanel()
    {
        List<ItemInfo> rewardList = Singleton<GameManager>.Instance.UnlimitMgr.RewardList;
        rewardItemPanel.SetReward(rewardList, LanUtil.GetLanStr(103204));
        rewardItemPanel.OpenClosePanel.OpenPanel();
    }

    private void OpenButtonAreaPanel()
    {
        Singleton<ScreenRecordMgr>.Instance.StopRecording();
        buttonAreaPanel.SetButtons(false, true, SystemType.Unlimit);
        buttonAreaPanel.OpenClosePanel.OpenPanel();
        // Step handlers are removed once the button area is up, so the next battle's wiring starts
        // from none.
        UnsubscribePanelEvent();

        ItemInfo specialReward = Singleton<GameManager>.Instance.UnlimitMgr.GetSpecialReward();
        // A null special reward skips the character showing panel. Otherwise that panel is shown
        // with the reward's item id and count.
        if (specialReward != null)
        {
            Singleton<UIManager>.Instance.OpenPanel(PanelType.CharacterShowingPanel, false, new SoulPieceInfo(specialReward.ItemId, specialReward.ItemCount, true, false));
        }
    }
}
