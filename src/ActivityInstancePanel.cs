/*
 * Lists activity instances using ActivityInstanceItem rows already placed under _itemParent. Awake
 * subscribes to the panel's open-start event and to the activity instance manager's list,
 * daily-count, reward and error events; OnDestroy removes these along with the per-row handlers.
 * Each refresh pairs the manager's instance data with the cached rows by index, refreshes each row
 * and reattaches its select and timer handlers. Manager notifications are ignored while the panel
 * is closed. Selecting a row with a nonzero id closes this panel, prepares the instance and opens
 * the single battle panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActivityInstancePanel : MonoBehaviour
{
    private OpenClosePanel _selfOpenClose;

    public GameObject _itemParent;

    /// <summary>
    /// Filled once from _itemParent's children and then reused; its order decides which row shows
    /// which instance.
    /// </summary>
    private List<ActivityInstanceItem> _cacheList = new List<ActivityInstanceItem>();

    private void Awake()
    {
        _selfOpenClose = this.GetComponent<OpenClosePanel>();
       
        BindEvent();

    }

    private void RefreshUI()
    {
        InitItemList();

        List<ActivityInstanceData> instanceDatas = Singleton<GameManager>.Instance.ActivityInstanceMgr.GetAllactivityInstanceDatas();
        // Rows are matched to data by index, so there must be at least as many rows as instances.
        for (int i = 0, length = instanceDatas.Count; i < length; ++i)
        {
            _cacheList[i].RefreshUI(instanceDatas[i].Info.actId);
            // Removing a handler before adding it keeps exactly one subscription per row, even
            // though RefreshUI runs on every open and on several notifications.
            _cacheList[i].SelectEvent -= OpenPreparePanel;
            _cacheList[i].SelectEvent += OpenPreparePanel;

            Singleton<GameManager>.Instance.ActivityInstanceMgr.OnRefreshTimeUpdateEvent -= _cacheList[i].OnUpdateTime;
            Singleton<GameManager>.Instance.ActivityInstanceMgr.OnRefreshTimeUpdateEvent += _cacheList[i].OnUpdateTime;
            
        }
    }

    private void InitItemList()
    {
        if(_cacheList.Count == 0)
        {
            // Passing true also collects rows that are currently inactive.
            _cacheList.AddRange(_itemParent.GetComponentsInChildren<ActivityInstanceItem>(true));
        }
    }
    private void OpenPreparePanel(int id)
    {
        // An id of 0 shows a coming-soon tip instead of opening anything.
        if(id == 0)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr((int)LanType.LAN_TYPE_COMING_SOON));
            return;
        }
        // This panel closes before the instance is prepared, and it is then passed along when the
        // single battle panel is opened.
        _selfOpenClose.ClosePanel();
        Singleton<GameManager>.Instance.ActivityInstanceMgr.PrepareActivityInstance(id);
        Singleton<UIManager>.Instance.OpenPanel(PanelType.SingleBattlePanel, false, false, _selfOpenClose);
        
    }

    private void OnDestroy()
    {
        UnBindEvent();
    }

#region Notification
    private void OnOpenStart(object arg1)
    {
        RefreshUI();
    }

    private void OnResActivityInstanceList()
    {
        if (!_selfOpenClose.IsOpened)
        {
            return;
        }
        RefreshUI();
    }
    private void OnDailyFightCount(int id)
    {
        if (!_selfOpenClose.IsOpened)
        {
            return;
        }
        // A daily-count change reported for id 0 doesn't trigger a refresh.
        if(id == 0)
        {
            return;
        }
        RefreshUI();
    }
    public void OnGetReward(List<ItemInfo> rewardList)
    {
        if (!_selfOpenClose.IsOpened)
        {
            return;
        }
        OpenClosePanel rewardPanel = Singleton<UIManager>.Instance.GetPanel(PanelType.RewardPanel);
        if (rewardPanel == null)
        {
            return;
        }
        RewardPanel script = rewardPanel.GetComponent<RewardPanel>();
        if (script == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("RewardPanel is missing");
            }
            return;
        }
        // The reward panel is opened before its rewards are filled in.
        rewardPanel.Open();
        script.UpdateReward(rewardList);

    }

    private void OnResErrorEvent(int errorId)
    {
        if(!_selfOpenClose.IsOpened)
        {
            return;
        }
        // Only the error codes listed below show a tip; any other code is ignored.
        MessageError result = (MessageError)errorId;
        if(result == MessageError.ACTIVITY_INSTANCE_IS_FIGHTING_ERROR)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr((int)LanType.LAN_TYPE_ACTIVITY_FIGHT_ERROR_IN_FIGHTING));
        }
        else if (result == MessageError.ACTIVITY_INSTANCE_ACTID_ERROR)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr((int)LanType.LAN_TYPE_ACTIVITY_FIGHT_ERROR_ACTID));
        }
        else if (result == MessageError.ACTIVITY_INSTANCE_CONFIG_NOT_FOUND_ERROR)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr((int)LanType.LAN_TYPE_ACTIVITY_FIGHT_ERROR_CONFIG));
        }
        else if(result == MessageError.ACTIVITY_INSTANCE_DAILYCOUNT_LIMIT_ERROR)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr((int)LanType.LAN_TYPE_ACTIVITY_NOT_ENOUGH_COUNT));
        }
        else if (result == MessageError.ACTIVITY_INSTANCE_CD_ERROR)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr((int)LanType.LAN_TYPE_ACTIVITY_IN_COUNT_DOWN));
        }
        else if(result == MessageError.ACTIVITY_INSTANCE_NOT_FINISH_MANUAL_ERROR)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr((int)LanType.LAN_TYPE_ACTIVITY_NOT_PASS_INSTANCE));
        }
    }

    #endregion

    private void BindEvent()
    {
        _selfOpenClose.OnOpenStartEvent += OnOpenStart;
      
        Singleton<GameManager>.Instance.ActivityInstanceMgr.OnResActivityInstanceListEvent += OnResActivityInstanceList;
        Singleton<GameManager>.Instance.ActivityInstanceMgr.OnDailyFightCountEvent += OnDailyFightCount;
        Singleton<GameManager>.Instance.ActivityInstanceMgr.OnGetRewardEvent += OnGetReward;
        Singleton<GameManager>.Instance.ActivityInstanceMgr.OnErrorEvent += OnResErrorEvent;

    }
    private void UnBindEvent()
    {
        // Uses Unity's object truth test, which is false for both a destroyed and a null
        // component.
        if(_selfOpenClose)
        {
            _selfOpenClose.OnOpenStartEvent -= OnOpenStart;
        }
        
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if(gameMgr)
        {
            Singleton<GameManager>.Instance.ActivityInstanceMgr.OnResActivityInstanceListEvent -= OnResActivityInstanceList;
            Singleton<GameManager>.Instance.ActivityInstanceMgr.OnDailyFightCountEvent -= OnDailyFightCount;
            Singleton<GameManager>.Instance.ActivityInstanceMgr.OnGetRewardEvent -= OnGetReward;
            Singleton<GameManager>.Instance.ActivityInstanceMgr.OnErrorEvent -= OnResErrorEvent;
        }
        // Removes the per-row select and timer subscriptions that RefreshUI added.
        for (int i = 0, length = _cacheList.Count; i < length; ++i)
        {
            _cacheList[i].SelectEvent -= OpenPreparePanel;
            Singleton<GameManager>.Instance.ActivityInstanceMgr.OnRefreshTimeUpdateEvent -= _cacheList[i].OnUpdateTime;
        }
    }

}
