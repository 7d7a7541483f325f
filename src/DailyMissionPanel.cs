/*
 * Shows the player's daily missions in a recycled scrolling list, with an activity progress bar
 * and four reward boxes placed along it. Awake wires the wrap content's item callbacks, the
 * panel's open event and the daily, player and activity manager events, and OnDestroy removes each
 * of them. Every manager callback returns early while the panel is closed. Opening the panel
 * rebuilds the list, resets the scroll view and redraws the activity bar, so changes made while it
 * was closed show up then. Mission data is read from the daily manager's info list, indexed by the
 * wrap content's real index.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 每日任务面板
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class DailyMissionPanel : MonoBehaviour
{
    /// <summary>
    /// 
    /// 每日任务
    /// 
    /// </summary>
    public UIWrapContent dailyMissionContent;
    /// <summary>
    /// 滑动视野
    /// </summary>
    public UIScrollView uIScrollView;
    /// <summary>
    /// 每日任务容器
    /// </summary>
    public GameObject missionContentObj;
    /// <summary>
    /// 无每日任务
    /// </summary>
    public GameObject noMissionObj;
    /// <summary>
    /// 满进度条
    /// </summary>
    public UISprite foregroundSp;
    /// <summary>
    /// 活跃度进度条
    /// </summary>
    public UISlider slider;
    /// <summary>
    /// 活跃度数值
    /// </summary>
    public UILabel curActiveValueLbl;
    /// <summary>
    /// 宝箱列表
    /// </summary>
    public List<DailyBoxItem> boxItems;


    /// <summary>
    /// 
    /// 私有变量
    /// 
    /// </summary>
    //打开对象
    private OpenClosePanel _openClose;
    //奖励面板打开对象
    private RewardPanel _rewardPanel;
    //每日任务子项列表
    private readonly List<DailyMissionItem> _dailyMissionItemList = new List<DailyMissionItem>();


    #region UNITY
    /// <summary>
    /// 
    /// 面板绑定
    /// 
    /// </summary>
    private void Awake()
    {
        // All bindings must be set and there must be exactly four box items. If any check fails,
        // Awake returns before binding any event, so the panel never reacts to the managers.
        if (
            uIScrollView == null
            || dailyMissionContent == null
            || missionContentObj == null
            || slider == null
            || noMissionObj == null
            || foregroundSp == null
            || curActiveValueLbl == null
            || boxItems.Count != 4
            )
        {
            // The warning is logged only in debug builds; otherwise the failure is silent.
            if (Global.DEBUG)
            {
                Debug.LogWarning("DailyMissionPanel bind error");
            }
            return;
        }
        //初始化item函数绑定
        dailyMissionContent.onInitializeItem += OnInitializeItem;
        //初始化ItemList函数绑定
        dailyMissionContent.OnInitItemList += OnInitItemList;
        //创建初始化item函数绑定
        dailyMissionContent.OnAddItemEvent += OnAddItem;

        //绑定
        _openClose = GetComponent<OpenClosePanel>();
        //打开时，刷新每日任务
        _openClose.OnOpenStartEvent += OnPanelStartOpen;

        // Every subscription made from here down is removed in OnDestroy, in the same set.
        GameManager gameMgr = Singleton<GameManager>.Instance;
        //绑定每日任务改变回调
        gameMgr.DailyMgr.OnDaiyMissionChangeEvent += UpdateDailyMission;
        //绑定刷新每日任务
        gameMgr.DailyMgr.OnRefreshDailyMissionEvent += RefreshDailyMission;
        //绑定领取每日任务奖励
        gameMgr.DailyMgr.OnDailyMissionRewardedEvent += OnRewardedMission;
        //绑定快速完成改变回调
        gameMgr.DailyMgr.OnQuickCompleteChangeEvent += OnQuickCompleteChange;
        //绑定玩家属性改变事件
        gameMgr.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;
        //绑定每日任务活跃度改变事件
        gameMgr.DailyMgr.OnActiveChangeEvent += RefreshActiveValue;
        //绑定领取活跃度奖励事件
        gameMgr.DailyMgr.OnGetRewardEvent += OnGetReward;
        //绑定活动错误事件
        gameMgr.ActivityInstanceMgr.OnErrorEvent += OnResErrorEvent;

        // The boxes are positioned once, from config, when the panel wakes; later activity changes
        // only refresh their state, not their position.
        ResetBoxItemPostion();
    }

    /// <summary>
    /// 
    /// 重置箱子位置
    /// 
    /// </summary>
    private void ResetBoxItemPostion()
    {
        // Lays the bar out on a 0–100 activity scale. The bar's left edge is half the foreground
        // width left of the slider's x. Example: width 400 and slider x 10 give left = -190 and 4
        // units per activity point, so a box needing 50 activity sits at x = 200 - 190 = 10.
        float size = foregroundSp.localSize.x;
        float left = -size / 2 + slider.transform.localPosition.x;
        //一点进度值
        float alue = size / 100f;
        // Config keys are treated as 1-based box numbers, so key 1 moves boxItems[0]. Keys must
        // stay within 1..4 to match the bound list.
        Dictionary<int, DailyActiveRewardConfig> configs = Singleton<ConfigManager>.Instance.DailyActiveRewardConfig.Configs;
        foreach (KeyValuePair<int, DailyActiveRewardConfig> keyvalue in configs)
        {
            float posx = keyvalue.Value.ActiveQuantity * alue;
            Transform tBoxItem = boxItems[keyvalue.Key - 1].transform;
            // Only x is changed; the box keeps its y, and going through a Vector2 drops its z.
            Vector2 target = tBoxItem.localPosition;
            target.x = posx + left;
            tBoxItem.localPosition = target;
        }
    }

    /// <summary>
    /// 
    /// 释放
    /// 
    /// </summary>
    private void OnDestroy()
    {
        // _openClose stays null when Awake bailed out, hence the check. Removing a handler that
        // was never added is a no-op for C# events, so the other removals need no such guard.
        if (_openClose != null)
        {
            _openClose.OnOpenStartEvent -= OnPanelStartOpen;
        }

        GameManager gameMgr = Singleton<GameManager>.Instance;
        // The manager singleton may already be gone during shutdown, so the unsubscriptions are
        // skipped then.
        if (gameMgr != null)
        {
            gameMgr.DailyMgr.OnDaiyMissionChangeEvent -= UpdateDailyMission;
            gameMgr.DailyMgr.OnRefreshDailyMissionEvent -= RefreshDailyMission;
            gameMgr.DailyMgr.OnDailyMissionRewardedEvent -= OnRewardedMission;
            gameMgr.DailyMgr.OnQuickCompleteChangeEvent -= OnQuickCompleteChange;
            gameMgr.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChanged;
            gameMgr.DailyMgr.OnActiveChangeEvent -= RefreshActiveValue;
            gameMgr.DailyMgr.OnGetRewardEvent -= OnGetReward;
            gameMgr.ActivityInstanceMgr.OnErrorEvent -= OnResErrorEvent;
        }

        if (dailyMissionContent != null)
        {
            dailyMissionContent.onInitializeItem -= OnInitializeItem;
            dailyMissionContent.OnInitItemList -= OnInitItemList;
            dailyMissionContent.OnAddItemEvent -= OnAddItem;
        }
    }
    #endregion

    /// <summary>
    /// 
    /// 打开时，刷新每日任务
    /// 
    /// </summary>
    private void OnPanelStartOpen(object param)
    {
        // Order matters: the list is updated first so the scroll view resets against the new
        // content, and the activity bar and boxes are refreshed last.
        UpdateDailyMissions();
        uIScrollView.ResetPosition();
        RefreshActiveValue();
    }

    /// <summary>
    /// 
    /// 初始化Item回调
    /// 
    /// </summary>
    /// <param name="go">Go.</param>
    /// <param name="wrapIndex">Wrap index.</param>
    /// <param name="realIndex">Real index.</param>
    private void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        //出现在屏幕上的Item，才赋值
        if (_openClose.IsOpened == false)
        {
            // Skips filling items while the panel is closed. The update made when the panel opens
            // fills them instead.
            return;
        }

        // wrapIndex picks the pooled item component gathered by OnInitItemList or OnAddItem.
        // realIndex picks the mission from the daily manager's list, so both lists must stay
        // aligned with the wrap content.
        _dailyMissionItemList[wrapIndex].UpdateDailyMission(Singleton<GameManager>.Instance.DailyMgr.DailyMissionInfosList[realIndex].MissionId);
    }

    /// <summary>
    /// 
    /// 初始化ItemList
    /// 
    /// </summary>
    private void OnInitItemList()
    {
        // Rebuilds the pooled component list from scratch, in the wrap content's item order. That
        // order is what wrapIndex relies on.
        _dailyMissionItemList.Clear();
        List<Transform> itemList = dailyMissionContent.ItemList;
        for (int i = 0; i < itemList.Count; i++)
        {
            Transform tItem = itemList[i];
            DailyMissionItem item = tItem.GetComponent<DailyMissionItem>();

            // Adds the result even if the item has no DailyMissionItem component, keeping
            // positions aligned with ItemList.
            _dailyMissionItemList.Add(item);
        }
    }

    /// <summary>
    /// 
    /// 创建
    /// 
    /// </summary>
    /// <param name="item">Item.</param>
    private void OnAddItem(Transform item)
    {
        // Items the wrap content creates later are appended, so their wrapIndex is their position
        // after the initial ones.
        DailyMissionItem _item = item.GetComponent<DailyMissionItem>();
        _dailyMissionItemList.Add(_item);
    }

    /// <summary>
    /// 
    /// 更新每日任务
    /// 
    /// </summary>
    private void UpdateDailyMissions()
    {
        // An empty list shows the no-mission hint instead of the list container; otherwise the
        // container is shown and the hint hidden.
        List<DailyMissionInfo> infoList = Singleton<GameManager>.Instance.DailyMgr.DailyMissionInfosList;
        if (infoList.Count == 0)
        {
            //没有任务显示提示
            noMissionObj.gameObject.SetActive(true);
            missionContentObj.gameObject.SetActive(false);
        }
        else
        {
            noMissionObj.gameObject.SetActive(false);
            // When the item count is unchanged, MaxIndex already matches, so the items are
            // force-updated in place. Otherwise the new last index (count - 1) is handed to the
            // wrap content. Example: 5 missions give MaxIndex 4.
            missionContentObj.gameObject.SetActive(true);

            //只有最大最大下标变化时，更新子项数据
            if (dailyMissionContent.MaxIndex == infoList.Count - 1)
            {
                //强制更新item列表
                dailyMissionContent.ForceUpdateItemList();
            }
            else
            {
                //刷新
                dailyMissionContent.MaxIndex = infoList.Count - 1;
            }
        }
    }

    /// <summary>
    /// 
    /// 刷新活跃度
    /// 
    /// </summary>
    private void RefreshActiveValue()
    {
        // Activity is read as 0–100: a value of 35 sets the slider to 0.35 and the label to "35".
        int activeValue = Singleton<GameManager>.Instance.DailyMgr.ActiveValue;
        //更新活跃度进度条
        slider.value = activeValue / 100f;
        curActiveValueLbl.text = activeValue.ToString();

        //更新活跃度箱子
        RefreshBoxItem();
    }

    /// <summary>
    /// 
    /// 刷新箱子
    /// 
    /// </summary>
    private void RefreshBoxItem()
    {
        // Each box is told its 1-based number, matching the config keys used when positioning.
        for (int i = 0, length = boxItems.Count; i < length; i++)
        {
            boxItems[i].RefreshUI(i + 1);
        }
    }

    /// <summary>
    /// 
    /// 领取活跃度回调
    /// 
    /// </summary>
    /// <param name="rewardList">Reward list.</param>
    public void OnGetReward(List<ItemInfo> rewardList)
    {
        // Public, unlike the other handlers. It shows the reward panel only while this panel is
        // open and the UI manager can supply a RewardPanel.
        if (_openClose.IsOpened == false)
        {
            return;
        }

        OpenClosePanel panel = Singleton<UIManager>.Instance.GetPanel(PanelType.RewardPanel);
        if (panel == null)
        {
            return;
        }
        RewardPanel rewardPanel = panel.GetComponent<RewardPanel>();
        if (rewardPanel == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("RewardPanel is missing");
            }
            return;
        }
        // The panel is opened before the rewards are handed to it.
        panel.Open();
        rewardPanel.UpdateReward(rewardList);
    }

    /// <summary> 
    /// 
    /// 完成一个每日任务
    /// 
    /// </summary>
    /// <param name="id">Mission identifier.</param>
    private void UpdateDailyMission(int id, CondtionRewardMissionStatus status)
    {
        // In the Unfinish status only the matching visible items are redrawn in place, with no
        // list rebuild. Every other status goes through the full UpdateDailyMissions.
        if (_openClose.IsOpened == false)
        {
            return;
        }
        //如果不牵扯到子项变化
        if (status == CondtionRewardMissionStatus.Unfinish)
        {
            //刷新数据
            for (int i = 0; i < _dailyMissionItemList.Count; i++)
            {
                DailyMissionItem item = _dailyMissionItemList[i];
                // Each pooled item showing this mission id is updated; items showing other
                // missions are left as they are.
                if (item.DailyMissionId == id)
                {
                    item.UpdateDailyMission(id);
                }
            }
        }
        else
        {
            //刷新
            UpdateDailyMissions();
        }
    }

    /// <summary>
    /// 
    /// 刷新每日任务
    /// 
    /// </summary>
    private void RefreshDailyMission()
    {
        if (_openClose.IsOpened == false)
        {
            return;
        }
        UpdateDailyMissions();
    }

    /// <summary>
    /// 
    /// 领取奖励
    /// 
    /// </summary>
    /// <param name="id">Mission identifier.</param>
    private void OnRewardedMission(int id)
    {
        // Refreshes the list first, then shows the reward panel only if the UI manager reports
        // that it opened.
        if (_openClose.IsOpened == false)
        {
            return;
        }
        //刷新每日任务
        UpdateDailyMissions();
        
        UIManager manager = Singleton<UIManager>.Instance;
        if (manager.OpenPanel(PanelType.RewardPanel))
        {
            //实例化父面板
            if (_rewardPanel == null)
            {
                // The RewardPanel component is looked up once and cached in _rewardPanel for later
                // rewards.
                OpenClosePanel panel = manager.GetPanel(PanelType.RewardPanel);
                if (panel != null)
                {
                    _rewardPanel = panel.GetComponent<RewardPanel>();
                }
            }
            // These rewards come from the daily manager's RewardList, not from the event's id.
            List<RewardItem> rewReward = Singleton<GameManager>.Instance.DailyMgr.RewardList;

            _rewardPanel.UpdateReward(rewReward);
        }
    }

    /// <summary>
    /// 
    /// 玩家属性改变回调
    /// 
    /// </summary>
    /// <param name="type">Type.</param>
    /// <param name="value">Value.</param>
    private void OnPlayerAttributeChanged(PlayerAttributeType type, int value)
    {
        if (_openClose.IsOpened == false)
        {
            return;
        }
        // Of all player attribute changes, only Soul triggers a list update here.
        if (type != PlayerAttributeType.Soul)
        {
            return;
        }
        //更新任务信息
        UpdateDailyMissions();
    }

    /// <summary>
    /// 
    /// 快速完成
    /// 
    /// </summary>
    private void OnQuickCompleteChange()
    {
        if (_openClose.IsOpened == false)
        {
            return;
        }
        //更新任务信息
        UpdateDailyMissions();
    }

    /// <summary>
    /// 
    /// ErrorHanDaler
    /// 
    /// </summary>
    /// <param name="errorId">Error identifier.</param>
    private void OnResErrorEvent(int errorId)
    {
        // Only two daily-activity error codes produce a localized tip; every other error id is
        // ignored.
        if (_openClose.IsOpened == false)
        {
            return;
        }

        MessageError error = (MessageError)errorId;
        if (error == MessageError.DAILY_ACTIVE_NOT_ENOUGH_ERROR)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(159935));
        }
        else if (error == MessageError.DAILY_ACTIVE_ID_ERROR)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(159936));
        }
    }

    /// <summary>
    /// UI界面协议方法
    /// 打开主界面
    /// </summary>
    public void OnOpenMainPanel()
    {
        MainSceneUIManager ui = SceneSingleton<MainSceneUIManager>.Instance;
        if (ui != null)
        {
            // Closes this daily task panel through the main scene UI manager, if one exists in the
            // scene.
            ui.ClosePanel(PanelType.DailyTaskPanel);
        }
    }
}
