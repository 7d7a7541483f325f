/*
 * Limited-time challenge window built on a UIWrapContent, which recycles a fixed set of row
 * objects. The panel mirrors those rows in _limitTimeChallengeItemList, rebuilt by OnInitItemList
 * and extended by OnAddItem, and fills a row whenever the wrap content asks for a data index.
 * While open it listens to the manager's tick to refresh countdowns, and drops that subscription
 * on close. Challenge updates either reload the whole list or refresh matching rows. A Rewarded
 * update also shows the reward popup and effect. Every update re-checks time-over challenges,
 * which appear one at a time in an overlay panel.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class LimitTimeChallengePanel : MonoBehaviour {

    public UIWrapContent challengeContent;
    public UIScrollView uIScrollView;
    public GameObject contentObj;
    public GameObject nothingObj;
    public OpenClosePanel timeOverPanel;
    public OneTimeEffect rewardEffect;

    private OpenClosePanel _openClose;
    private RewardPanel _rewardPanel;

    /// <summary>
    /// Records whether the tick handler is subscribed, so close and destroy remove it only when it
    /// was added.
    /// </summary>
    private bool _isRegistTimeEvent;

    private List<LimitTimeChallengeItem> _limitTimeChallengeItemList = new List<LimitTimeChallengeItem>();
    /// <summary>
    /// Single-entry buffer reused to pass one reward to the RewardPanel.
    /// </summary>
    private List<RewardItem> _rewardList = new List<RewardItem>();

    private void Awake()
    {
        if (challengeContent == null || uIScrollView == null || contentObj == null ||
            nothingObj == null || timeOverPanel == null || rewardEffect == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("LimitTimeChallengePanel bind error");
            }
            // Returns before any subscription is made when a binding is missing.
            return;
        }

        challengeContent.onInitializeItem += OnInitializeItem;
        challengeContent.OnInitItemList += OnInitItemList;
        challengeContent.OnAddItemEvent += OnAddItem;

        _openClose = GetComponent<OpenClosePanel>();
        _openClose.OnOpenStartEvent += OnOpenStartPanel;
        _openClose.OnCloseStartEvent += OnCloseStartPanel;

        LimitTimeChallengeManager mgr = Singleton<GameManager>.Instance.LimitTimeChallengeMgr;
        mgr.OnChallengeUpdateEvent += OnChallengeUpdate;
        mgr.HasTimeOverChallengeStateChangedEvent += OnHasTimeOverChallengeStateChanged;
    }

    private void OnDestroy()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            LimitTimeChallengeManager mgr = gameMgr.LimitTimeChallengeMgr;
            mgr.OnChallengeUpdateEvent -= OnChallengeUpdate;
            mgr.HasTimeOverChallengeStateChangedEvent -= OnHasTimeOverChallengeStateChanged;
            if (_isRegistTimeEvent)
            {
                mgr.OnLimitTimeChallengeTickEvent -= OnLimitTimeChallengeTick;
                _isRegistTimeEvent = false;
            }
        }

        if (challengeContent != null)
        {
            challengeContent.onInitializeItem -= OnInitializeItem;
            challengeContent.OnInitItemList -= OnInitItemList;
            challengeContent.OnAddItemEvent -= OnAddItem;
        }
    }

    private void OnOpenStartPanel(object param)
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        // The tick subscription lives only while the panel is open; OnCloseStartPanel removes it.
        gameMgr.LimitTimeChallengeMgr.OnLimitTimeChallengeTickEvent += OnLimitTimeChallengeTick;
        _isRegistTimeEvent = true;

        UpdateAllLimitTimeChallenge();
        CheckHasTimeOverChallenge();
    }

    private void OnCloseStartPanel()
    {
        LimitTimeChallengeManager mgr = Singleton<GameManager>.Instance.LimitTimeChallengeMgr;
        if (_isRegistTimeEvent)
        {
            mgr.OnLimitTimeChallengeTickEvent -= OnLimitTimeChallengeTick;
            _isRegistTimeEvent = false;
        }

        // Closing the panel also clears the manager's list of new challenges.
        mgr.ClearNewChallengeList();
    }

    private void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        if (_openClose.IsOpened)
        {
            // wrapIndex selects the recycled row and realIndex selects the challenge in
            // ChallengeList. This relies on the row list following the same order as
            // challengeContent.ItemList.
            _limitTimeChallengeItemList[wrapIndex].UpdateChallengeInfo(Singleton<GameManager>.Instance.LimitTimeChallengeMgr.ChallengeList[realIndex]);
        }
    }

    private void OnInitItemList()
    {
        _limitTimeChallengeItemList.Clear();
        List<Transform> items = challengeContent.ItemList;
        for (int i = 0; i < items.Count; i++)
        {
            Transform itemTrans = items[i];
            LimitTimeChallengeItem item = itemTrans.GetComponent<LimitTimeChallengeItem>();
            _limitTimeChallengeItemList.Add(item);
        }
    }

    private void OnAddItem(Transform item)
    {
        LimitTimeChallengeItem limitTimeItem = item.GetComponent<LimitTimeChallengeItem>();
        _limitTimeChallengeItemList.Add(limitTimeItem);
    }

    private void UpdateAllLimitTimeChallenge()
    {
        List<LimitTimeChallengeInfoIns> challengeList = Singleton<GameManager>.Instance.LimitTimeChallengeMgr.ChallengeList;
        if (challengeList.Count == 0)
        {
            nothingObj.SetActive(true);
            contentObj.SetActive(false);
        }
        else
        {
            nothingObj.SetActive(false);
            contentObj.SetActive(true);
            // MaxIndex is the last data index. If the count is unchanged (for example, 6
            // challenges with MaxIndex already 5), the rows are force-refilled. Otherwise,
            // assigning the new MaxIndex is relied on to rebuild them.
            if (challengeContent.MaxIndex == challengeList.Count - 1)
            {
                challengeContent.ForceUpdateItemList();
            }
            else
            {
                challengeContent.MaxIndex = challengeList.Count - 1;
            }
            uIScrollView.ResetPosition();
        }
    }

    private void UpdateLimitTimeChallenge(LimitTimeChallengeInfoIns challengeInfo)
    {
        for (int i = 0; i < _limitTimeChallengeItemList.Count; ++i)
        {
            LimitTimeChallengeItem item = _limitTimeChallengeItemList[i];
            // Rows are matched by challenge id, so only rows currently showing that challenge are
            // refreshed.
            if (item.ChallengeId == challengeInfo.LimitTimeChallengeId)
            {
                item.UpdateChallengeInfo(challengeInfo);
            }
        }
    }

    private void OnChallengeUpdate(
        LimitTimeChallengeInfoIns challengeInfo, LimitTimeChallengeUpdateType updateType)
    {
        if (!_openClose.IsOpened)
        {
            return;
        }

        // Update types that need re-sorting reload the whole list; others refresh the matching
        // rows in place.
        if (LimitTimeChallengeManager.IsNeedSortChallengeList(updateType))
        {
            UpdateAllLimitTimeChallenge();
        }
        else
        {
            UpdateLimitTimeChallenge(challengeInfo);
        }

        // On Rewarded, the popup shows that challenge's configured reward. The effect plays
        // whether or not the popup opened.
        if (updateType == LimitTimeChallengeUpdateType.Rewarded)
        {
            LimitTimeChallengeConfig config = Singleton<ConfigManager>.Instance.LimitTimeChallengeConfig.GetConfigById(challengeInfo.LimitTimeChallengeId);
            UIManager uiMgr = Singleton<UIManager>.Instance;

            if (uiMgr.OpenPanel(PanelType.RewardPanel, false))
            {
                // The RewardPanel component is looked up once and cached for later rewards.
                if (_rewardPanel == null)
                {
                    OpenClosePanel panel = uiMgr.GetPanel(PanelType.RewardPanel);
                    if (panel != null)
                    {
                        _rewardPanel = panel.GetComponent<RewardPanel>();
                    }
                }
                _rewardList.Clear();
                _rewardList.Add(config.RewardItem);
                _rewardPanel.UpdateReward(_rewardList, null, null, false);
            }
            rewardEffect.ForcePlayEffect();
        }

        // Runs after every update type, so the time-over overlay always reflects the manager's
        // current list.
        CheckHasTimeOverChallenge();
    }

    private void OnLimitTimeChallengeTick()
    {
        if (!_openClose.IsOpened)
        {
            return;
        }

        // Refreshes the countdown on every recycled row each tick.
        for (int i = 0; i < _limitTimeChallengeItemList.Count; ++i)
        {
            LimitTimeChallengeItem item = _limitTimeChallengeItemList[i];
            item.UpdateRestTime();
        }
    }

    private void OnHasTimeOverChallengeStateChanged(bool hasTimeOverChallenge)
    {
        if (!_openClose.IsOpened)
        {
            return;
        }

        // The boolean argument is ignored; the list is re-read from the manager instead.
        CheckHasTimeOverChallenge();
    }

    private void CheckHasTimeOverChallenge()
    {
        List<int> timeOverChallengeList = Singleton<GameManager>.Instance.LimitTimeChallengeMgr.TimeOverChallengeList;
        // Only the first time-over id is shown. The overlay opens while the list is non-empty and
        // closes once it is empty.
        if (timeOverChallengeList.Count > 0)
        {
            LimitTimeChallengeTimeOverPanel panel = timeOverPanel.GetComponent<LimitTimeChallengeTimeOverPanel>();
            panel.UpdateTimeOverChallenge(timeOverChallengeList[0]);

            timeOverPanel.Open();
        }
        else
        {
            timeOverPanel.Close();
        }
    }

    /// <summary>
    /// Closes through MainSceneUIManager rather than this panel's own OpenClosePanel; does nothing
    /// if that instance is absent.
    /// </summary>
    public void ClosePanel()
    {
        MainSceneUIManager mgr = SceneSingleton<MainSceneUIManager>.Instance;
        if (mgr != null)
        {
            mgr.ClosePanel(PanelType.LimitTimeChallengePanel);
        }
    }
}
