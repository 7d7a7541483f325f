/*
 * Shows the limit-arena win-count rewards inside an OpenClosePanel. The first open builds one row
 * per reward setting by reusing or cloning a template item into the grid. Later opens only refresh
 * row state, then sync the claim-all button and the max-win label. LimitArenaMgr events are
 * subscribed for the component's whole life, so each handler first checks IsOpened and does
 * nothing while the panel is closed. Claiming goes through the manager. When the claimed count
 * catches up with the current max win count, the collected rewards are shown in the shared
 * RewardPanel.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(OpenClosePanel))]
public class LimitArenaRewardPreviewPanel : MonoBehaviour
{
    public LimitArenaRewardItem templateReward;

    public UIButton btnClose;
    public UIButton btnGetAllReward;

    public UILabel labelRewardDescribe;
    public UILabel labelMaxWinTimes;

    public UIGrid rewardGrid;
    public UIScrollView scrollView;

    private List<LimitArenaRewardItem> _rewardList = new List<LimitArenaRewardItem>();

    private OpenClosePanel _openClosePanel;

    private bool _isInitReward;

    private void Awake()
    {
        // Missing bindings are only logged, and only in debug builds. Execution continues, so a
        // null button would fail at the EventDelegate.Add calls below.
        if (btnClose == null || btnGetAllReward == null || labelRewardDescribe == null ||
            rewardGrid == null || labelMaxWinTimes == null || scrollView == null || templateReward == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("LimitArenaRewardPreviewPanel component not bind!");
            }
        }

        // RequireComponent on the class guarantees this lookup finds an OpenClosePanel.
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelStartOpen;

        EventDelegate.Add(btnClose.onClick, OnClose);
        EventDelegate.Add(btnGetAllReward.onClick, OnGetAllReward);

        GameManager gameMgr = Singleton<GameManager>.Instance;
        // These subscriptions stay active from Awake until OnDestroy, whether or not the panel is
        // showing, which is why the handlers guard on IsOpened.
        gameMgr.LimitArenaMgr.OnCanGetLimitArenaRewardEvent += OnCanGetLimitArenaReward;
        gameMgr.LimitArenaMgr.OnMaxWinTimesChangedEvent += OnMaxWinTimesChanged;
        gameMgr.LimitArenaMgr.OnGotWinTimesRewardChangedEvent += OnGotWinTimesRewardChanged;
    }

    private void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
        }

        GameManager gameMgr = Singleton<GameManager>.Instance;
        // Unsubscribes only if the GameManager instance still exists; otherwise nothing is
        // removed.
        if (gameMgr != null)
        {
            gameMgr.LimitArenaMgr.OnCanGetLimitArenaRewardEvent -= OnCanGetLimitArenaReward;
            gameMgr.LimitArenaMgr.OnMaxWinTimesChangedEvent -= OnMaxWinTimesChanged;
            gameMgr.LimitArenaMgr.OnGotWinTimesRewardChangedEvent -= OnGotWinTimesRewardChanged;
        }
    }

    private void OnPanelStartOpen(object param)
    {
        // Rows are built from config only on the first open. Later opens reuse them and just
        // refresh each row's state.
        if (!_isInitReward)
        {
            InitRewardsInfo();
            _isInitReward = true;
        }
        else
        {
            UpdateRewardState();
        }

        // Reuses the two event handlers to sync the claim button and the label. Both return early
        // unless IsOpened is true.
        OnCanGetLimitArenaReward();
        OnMaxWinTimesChanged();

        scrollView.ResetPosition();
    }

    private void OnGotWinTimesRewardChanged()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        UpdateRewardState();

        LimitArenaMgr mgr = Singleton<GameManager>.Instance.LimitArenaMgr;
        // Example: with CurMaxWinTimes 5 and GotWinTimesReward 5, every reward up to the current
        // max is claimed and the popup opens. With 3 claimed of 5, only the rows refresh.
        bool allReward = mgr.CurMaxWinTimes == mgr.GotWinTimesReward;
        if (allReward)
        {
            OnOpenRewardPanel();
        }
    }

    private void OnOpenRewardPanel()
    {
        List<ItemInfo> winTimesRewards = Singleton<GameManager>.Instance.LimitArenaMgr.WinTimesRewards;
        // The popup is skipped entirely when the manager holds no rewards to show.
        if (winTimesRewards.Count > 0)
        {
            UIManager uiMgr = Singleton<UIManager>.Instance;
            // If OpenPanel reports failure, the rewards are not displayed.
            if (uiMgr.OpenPanel(PanelType.RewardPanel, false))
            {
                OpenClosePanel panel = uiMgr.GetPanel(PanelType.RewardPanel);
                RewardPanel rewardPanel = panel.GetComponent<RewardPanel>();
                rewardPanel.UpdateReward(winTimesRewards, null, null, false);
            }
        }
    }

    private void UpdateRewardState()
    {
        for (int i = 0; i < _rewardList.Count; ++i)
        {
            _rewardList[i].UpdateRewardState();
        }
    }

    private void OnCanGetLimitArenaReward()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        // The claim-all button is clickable only while the manager reports a claimable win-count
        // reward.
        btnGetAllReward.isEnabled = Singleton<GameManager>.Instance.LimitArenaMgr.HasWinTimesReward;
    }

    private void OnMaxWinTimesChanged()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        int curMaxWinTimes = Singleton<GameManager>.Instance.LimitArenaMgr.CurMaxWinTimes;
        // Fills string 6701 with the current max win count. The rows are refreshed afterwards
        // because their state depends on that count.
        labelMaxWinTimes.text = string.Format(LanUtil.GetLanStr(6701), curMaxWinTimes);

        UpdateRewardState();
    }

    private void InitRewardsInfo()
    {
        LimitArenaRewardItem rewardItem;

        int i = 0;
        // Rows are matched to settings by index. Example: 8 settings and 5 existing rows means 5
        // rows reused and 3 cloned. 3 settings and 5 rows means rows 3 and 4 are hidden.
        List<LimitArenaRewardSetting> list = Singleton<ConfigManager>.Instance.LimitArenaRewardSetting.GetLimitArenaRewardList();
        for (; i < list.Count; ++i)
        {

            // The setting's Id is passed to the row as its win-count threshold.
            int winTimes = list[i].Id;

            if (i < _rewardList.Count)
            {
                rewardItem = _rewardList[i];
            }
            else
            {
                Transform trans = templateReward.transform;

                // The clone starts at the template's world position and rotation. It is then
                // parented under the grid, and its local scale is reset from the template's local
                // scale.
                rewardItem = (Instantiate(templateReward, trans.position, trans.rotation) as LimitArenaRewardItem);
                rewardItem.transform.parent = rewardGrid.transform;
                rewardItem.transform.localScale = trans.localScale;

                _rewardList.Add(rewardItem);
            }

            rewardItem.InitRewardsInfo(winTimes);

            rewardItem.gameObject.SetActive(true);
        }

        // Continues from where the first loop stopped, hiding rows left over beyond the settings
        // count.
        for (int size = _rewardList.Count; i < size; ++i)
        {
            _rewardList[i].gameObject.SetActive(false);
        }

        // Re-lays out the grid after rows were added or toggled.
        rewardGrid.Reposition();

        labelRewardDescribe.text = LanUtil.GetLanStr(6707);
    }

    private void OnGetAllReward()
    {
        Singleton<GameManager>.Instance.LimitArenaMgr.GetWinTimesReward();
    }

    private void OnClose()
    {
        _openClosePanel.ClosePanel();
    }
}
