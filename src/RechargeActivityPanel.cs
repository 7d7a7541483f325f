/*
 * Runs a horizontally scrolling carousel of recharge activities with one indicator toggle per
 * activity, kept in step with RechargeMgr.RechargeCampList. Link items and toggles are pooled: the
 * first child found under each grid becomes the template, and extra copies are cloned on demand
 * and hidden when not needed. Every change of the shown activity goes through the
 * ShowActivityIndex setter, whether it comes from the timer, a swipe or a toggle. The setter wraps
 * the index, resets the auto-roll countdown and moves the grid, by tween or instantly. Opening the
 * panel, or an activity-list change while it is open, rebuilds both lists and jumps back to the
 * first activity.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

[RequireComponent(typeof(OpenClosePanel))]
public class RechargeActivityPanel : MonoBehaviour
{
    /// <summary>
    /// Width of one slide in grid-local units; the grid's x position is -activityMoveDistance *
    /// index.
    /// </summary>
    public int activityMoveDistance = 154;
    public float activityRollDuration = 0.5f;
    public Ease activityRollEase = Ease.Linear;

    public UIGrid activityLinkGrid;
    public UISwipeRecognizer swipe;

    public UIGrid activityToggleGrid;

    /// <summary>
    /// The first link item found in the grid in Awake; it also stays in the pool as slot 0.
    /// </summary>
    private RechargeActivityLinkItem _templateActivity;
    private List<RechargeActivityLinkItem> _rechargeActivityList = new List<RechargeActivityLinkItem>();

    private CustomToggle _templateToggle;
    private List<CustomToggle> _activityToggleList = new List<CustomToggle>();

    /// <summary>
    /// Created once with auto-kill disabled and then retargeted for every later roll, so it must be
    /// killed in OnDestroy.
    /// </summary>
    private Tweener _activityTweener;

    private OpenClosePanel _openClosePanel;
    private int _showActivityIndex;
    /// <summary>
    /// True while a tweened roll is playing; swipes are ignored until OnActivityRollComplete clears
    /// it.
    /// </summary>
    private bool _isActivityAutoRolling;

    /// <summary>
    /// Countdown in Tick calls; each Tick takes one off, and reaching zero advances to the next
    /// activity.
    /// </summary>
    private float _rollLeftTime;
    private float _rollInterval;

    private TimerEvent _timerEvent;

    void Awake()
    {
        if (activityLinkGrid == null
            || swipe == null
            || activityToggleGrid == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("RechargeActivity component not bind!");
            }
        }

        _openClosePanel = GetComponent<OpenClosePanel>();
        // The lists are refreshed on every open, not in Awake, because RechargeCampList can change
        // between openings.
        _openClosePanel.OnOpenStartEvent += OnOpenStart;

        InitRechargeActivityList();
        InitActivityToggleList();
        swipe.onSwipe += OnActivitySwipe;

        GameManager gameManager = Singleton<GameManager>.Instance;
        gameManager.RechargeMgr.OnRechargeActivityChangedEvent += OnRechargeActivityChanged;

        // The roll interval comes from global setting entry 1 and counts Tick calls, not seconds.
        _rollInterval = Singleton<ConfigManager>.Instance.GlobalSetting.GetConfigById(1).IconScrollInterval;
        _rollLeftTime = _rollInterval;

        // Tick is registered on unscaled time, so the carousel keeps rolling when the game's time
        // scale is changed.
        _timerEvent = Singleton<TimerEventMgr>.Instance.Add(0f, Tick, 0, 1f, TimeType.Unscaled);
    }

    void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnOpenStart;
        }

        if (swipe != null)
        {
            swipe.onSwipe -= OnActivitySwipe;
        }

        GameManager gameManager = Singleton<GameManager>.Instance;
        if (gameManager != null)
        {
            gameManager.RechargeMgr.OnRechargeActivityChangedEvent -= OnRechargeActivityChanged;
        }

        if (_activityTweener != null)
        {
            // Kill(false) stops the tween without jumping to its end, so OnActivityRollComplete
            // does not run during destruction.
            _activityTweener.Kill(false);
            _activityTweener = null;
        }

        if (_timerEvent != null)
        {
            _timerEvent.Cancel();
            _timerEvent = null;
        }
    }

    /// <summary>
    /// The setter returns early when the value does not change; otherwise it wraps out-of-range
    /// values and starts a roll. Example with 3 activities: 2 + 1 = 3 becomes 0, and 0 - 1 = -1
    /// becomes 2. A wrap sets isWrap, so the grid jumps instead of tweening across every slide.
    /// </summary>
    int ShowActivityIndex
    {
        get { return _showActivityIndex; }
        set
        {
            if (_showActivityIndex == value)
            {
                return;
            }
            _showActivityIndex = value;

            bool isWrap = false;

            List<int> datas = Singleton<GameManager>.Instance.RechargeMgr.RechargeCampList;
            if (_showActivityIndex >= datas.Count)
            {
                _showActivityIndex = 0;
                isWrap = true;
            }
            else if (_showActivityIndex < 0)
            {
                _showActivityIndex = datas.Count - 1;
                isWrap = true;
            }

            // Any manual or automatic change restarts the countdown, so a swipe or toggle click
            // delays the next auto-roll by a full interval.
            _rollLeftTime = _rollInterval;
            OnActivityLinkAutoRoll(isWrap);
        }
    }

    /// <summary>
    /// Writes the backing field directly because the setter would return early when the index is
    /// already 0, and the grid would then not be reset.
    /// </summary>
    private void ResetActivityLinkAutoRolling()
    {
        _showActivityIndex = 0;
        _rollLeftTime = _rollInterval;
        OnActivityLinkAutoRoll(true);
    }

    /// <summary>
    /// Does nothing while the panel is closed, so the countdown stays frozen until the panel opens
    /// again.
    /// </summary>
    private void Tick()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        --_rollLeftTime;
        if (_rollLeftTime <= 0)
        {
            ++ShowActivityIndex;
        }
    }

    private void OnOpenStart(object param)
    {
        UpdateRechargeActivityList();
        UpdateActivityToggleInfo();
        ResetActivityLinkAutoRolling();
    }

    private void UpdateRechargeActivityList()
    {
        List<int> rechargeActivityList = Singleton<GameManager>.Instance.RechargeMgr.RechargeCampList;

        int displayCount = 0;
        // Reuses pooled link items by position and clones the template only when the activity list
        // is longer than the pool.
        for (displayCount = 0; displayCount < rechargeActivityList.Count; displayCount++)
        {
            int id = rechargeActivityList[displayCount];
            RechargeActivityLinkItem linkItem = null;
            if (displayCount < _rechargeActivityList.Count)
            {
                linkItem = _rechargeActivityList[displayCount];
            }
            else
            {
                Transform template = _templateActivity.transform;
                linkItem = (RechargeActivityLinkItem)Instantiate(_templateActivity, template.position, template.rotation);
                // Setting transform.parent keeps world-space values, so the clone's local scale is
                // copied from the template afterwards.
                linkItem.transform.parent = template.parent;
                linkItem.transform.localScale = template.localScale;
                _rechargeActivityList.Add(linkItem);
            }

            linkItem.UpdateActivityLink(id);
            linkItem.gameObject.SetActive(true);
        }

        // displayCount continues from the first loop, so this hides only the pooled items past the
        // current activity count.
        for (int i = _rechargeActivityList.Count; displayCount < i; displayCount++)
        {
            _rechargeActivityList[displayCount].gameObject.SetActive(false);
        }

        activityLinkGrid.repositionNow = true;
        // With no activities, swiping is turned off.
        swipe.gameObject.SetActive((rechargeActivityList.Count > 0));
    }

    private void UpdateActivityToggleInfo()
    {
        RechargeMgr rechargeMgr = Singleton<GameManager>.Instance.RechargeMgr;
        List<int> campList = rechargeMgr.RechargeCampList;
        CustomToggle toggle = null;
        
        int displayCount = 0;
        for (displayCount = 0; displayCount < campList.Count; displayCount++)
        {
            if (displayCount < _activityToggleList.Count)
            {
                toggle = _activityToggleList[displayCount];
            }
            else
            {
                Transform template = _templateToggle.transform;
                toggle = (CustomToggle)Instantiate(_templateToggle, template.position, template.rotation);
                toggle.transform.parent = template.parent;
                toggle.transform.localScale = template.localScale;
                // Only new clones subscribe here; the toggles found in Awake were already
                // subscribed in InitActivityToggleList.
                toggle.OnSelectEvent += OnActivityToggleChange;
                _activityToggleList.Add(toggle);
            }

            // The index passed to Init becomes ToggleIndex, which UpdateActivityToggleState
            // matches against ShowActivityIndex.
            toggle.Init(displayCount);
            toggle.gameObject.SetActive(true);
        }

        for (int i = _activityToggleList.Count; displayCount < i; displayCount++)
        {
            _activityToggleList[displayCount].gameObject.SetActive(false);
        }
        activityToggleGrid.repositionNow = true;
        UpdateActivityToggleState();
    }

    private void InitRechargeActivityList()
    {
        activityLinkGrid.GetComponentsInChildren(_rechargeActivityList);
        // Requires at least one RechargeActivityLinkItem under the grid; an empty grid makes this
        // index throw.
        _templateActivity = _rechargeActivityList[0];
    }

    private void InitActivityToggleList()
    {
        activityToggleGrid.GetComponentsInChildren(_activityToggleList);
        _templateToggle = _activityToggleList[0];
        for (int i = 0; i < _activityToggleList.Count; i++)
        {
            _activityToggleList[i].OnSelectEvent += OnActivityToggleChange;
        }
    }

    private void OnActivityToggleChange(int index)
    {
        // A toggle click goes through the setter, so it wraps, resets the countdown and rolls like
        // a swipe.
        ShowActivityIndex = index;
    }

    private void OnActivitySwipe(SwipeDirection direction)
    {
        // Swipes during a running tween are dropped, so the tween is not retargeted halfway
        // through a roll.
        if (_isActivityAutoRolling)
        {
            return;
        }

        if (direction == SwipeDirection.Left)
        {
            ++ShowActivityIndex;
        }
        else if (direction == SwipeDirection.Right)
        {
            --ShowActivityIndex;
        }
    }

    private void OnActivityLinkAutoRoll(bool isWrap)
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        Transform gridTransform = activityLinkGrid.transform;
        Vector3 curPosition = gridTransform.localPosition;
        // Example: index 2 with the default distance of 154 gives x = -308, which puts the third
        // slide where the first one started.
        float moveDis = (float)(-activityMoveDistance) * ShowActivityIndex;
        var rollPosition = new Vector3(moveDis, curPosition.y, curPosition.z);
        // A wrap, or a reset, jumps straight to the target and completes at once, so
        // _isActivityAutoRolling is never set for it.
        if (isWrap)
        {
            gridTransform.localPosition = rollPosition;
            OnActivityRollComplete();
        }
        else
        {
            if (_activityTweener == null)
            {
                _activityTweener = gridTransform.DOLocalMove(rollPosition, activityRollDuration, false);
                _activityTweener.SetEase(activityRollEase)
                                .SetAutoKill(false)
                                .OnComplete(OnActivityRollComplete);
            }
            else
            {
                // The reused tween is retargeted from the grid's current position, so a roll
                // started mid-tween continues from where the grid is.
                _activityTweener.ChangeValues(curPosition, rollPosition);
                _activityTweener.Play();
            }  
            _isActivityAutoRolling = true;
        }
    }

    private void OnActivityRollComplete()
    {
        // The toggle state is updated only when the grid arrives, so the indicator changes at the
        // end of a roll.
        _isActivityAutoRolling = false;
        UpdateActivityToggleState();
    }

    /// <summary>
    /// Performs the same full rebuild as OnOpenStart, but only while the panel is open; while
    /// closed, the next open does it.
    /// </summary>
    private void OnRechargeActivityChanged()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        UpdateRechargeActivityList();
        UpdateActivityToggleInfo();
        ResetActivityLinkAutoRolling();
    }

    private void UpdateActivityToggleState()
    {
        // Enables the first toggle whose index matches the shown activity; hidden pooled toggles
        // are also checked.
        for (int i = 0; i < _activityToggleList.Count; ++i)
        {
            CustomToggle toggle = _activityToggleList[i];
            if (toggle.ToggleIndex == ShowActivityIndex)
            {
                toggle.Enable();
                break;
            }
        }
    }

    public void OnActivityLink()
    {
        GameManager gameManager = Singleton<GameManager>.Instance;
        RechargeMgr rechargeMgr = gameManager.RechargeMgr;
        // Indexes the camp list with the current index; an empty list would throw here.
        int campType = rechargeMgr.RechargeCampList[ShowActivityIndex];

        int group = 0;
        // A camp type of 0 means the default main group of the normal entrance; any other value is
        // cast to CampType to look up its main camp.
        if (campType == 0)
        {
            group = gameManager.CampMgr.GetDefaultMainGroup(CampEntranceType.Normal);
        }
        else
        {
            group = gameManager.CampMgr.GetMainCampByType((CampType) campType).group;
        }


        // Packs the group into the upper 16 bits and CampType.COMMON into the lower 16; for
        // example, group 3 gives 0x30000 ORed with the COMMON value.
        int param1 = (group << 16) | (int) CampType.COMMON;
        var targetSys = new TargetSystem
        {
            systemType = (int) (SystemType.Camp),
            param1 = param1,
            param2 = 0,
            param3 = 0
        };

        SceneSingleton<MainSceneUIManager>.Instance.OpenTargetSystem(targetSys);
    }
}
