/*
 * Drives a wrapped, scrolling list of achievements inside a panel that opens and closes through
 * OpenClosePanel. Awake hooks the wrap content's item callbacks, the panel's open-start event and
 * the achievement manager's change event, and OnDestroy removes them. On open, UpdateAchievements
 * either shows the empty-state object or sizes the wrap content to the manager's current list. The
 * wrap content then calls OnInitializeItem to fill each recycled row from the cached
 * AchievementItem list. Change notifications are dropped while the panel is closed; a reward claim
 * rebuilds the list, plays an effect and shows the reward panel, and other changes refresh only
 * the matching rows.
 */
using UnityEngine;
using System.Collections.Generic;
[RequireComponent(typeof(OpenClosePanel))]
public class AchievementPanel : MonoBehaviour
{
    public UIWrapContent achievementContent;//成就显示列表
    public UIScrollView uIScrollView;
    public GameObject contentObj;
    public GameObject nothingObj;//没有成就的时候，显示文字提示-功能未开放
    public EventDelegate playRewardedEffect; //播放奖励的特效
    private OpenClosePanel _openClose;
    private RewardPanel _rewardPanel;
    private List<AchievementItem> _achievementItemIconList = new List<AchievementItem>(); //表格中的图标
    private List<RewardItem> _rewardList = new List<RewardItem>();
    private void Awake()
    {
        // If any binding is missing, Awake returns before subscribing to anything, so the panel
        // stays inert; the null checks in OnDestroy cover that case.
        if (uIScrollView == null || achievementContent == null || contentObj==null || nothingObj ==null 
            || playRewardedEffect == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("achievement panel bind error");
            }
            return;
        }

        achievementContent.onInitializeItem += OnInitializeItem;
        achievementContent.OnInitItemList += OnInitItemList;
        achievementContent.OnAddItemEvent += OnAddItem;
        _openClose = GetComponent<OpenClosePanel>();
        _openClose.OnOpenStartEvent += OnPanelStartOpen;

        AchievementMgr mgr = Singleton<GameManager>.Instance.AchievementMgr;
        mgr.OnAchieventmentChange += UpdateAchievement;

    }
    private void OnDestroy()
    {
        if(_openClose != null)
        {
            _openClose.OnOpenStartEvent -= OnPanelStartOpen;
        }
        if(Singleton<GameManager>.Instance != null)
        {
            Singleton<GameManager>.Instance.AchievementMgr.OnAchieventmentChange -= UpdateAchievement;
        }
        
        if(achievementContent != null)
        {
            achievementContent.onInitializeItem -= OnInitializeItem;
            achievementContent.OnInitItemList -= OnInitItemList;
            achievementContent.OnAddItemEvent -= OnAddItem;
        }
    }
    private void OnPanelStartOpen(object param)
    {
        UpdateAchievements();
        uIScrollView.ResetPosition();

    }
    /// <summary>
    /// 更新成就表现
    /// </summary>
    private void UpdateAchievements()
    {
        List<AchievementInfo> data = Singleton<GameManager>.Instance.AchievementMgr.CurShowAchievementList;
        if(data.Count == 0)
        {
            nothingObj.SetActive(true);
            contentObj.SetActive(false);
            return ;
        }
        else
        {
            nothingObj.SetActive(false);
            contentObj.SetActive(true);
            // MaxIndex is the last valid row index, so 5 achievements give 4. If it already
            // matches, the rows are refreshed with ForceUpdateItemList instead of reassigning the
            // same value.
            if (achievementContent.MaxIndex == data.Count - 1)
            {
                achievementContent.ForceUpdateItemList();
            }
            else
            {
                achievementContent.MaxIndex = data.Count - 1;
            }
        }

    }
    /// <summary>
    /// 更新成就，如果是领取奖励，重新刷新，如果是成就更新，更新对应的item
    /// </summary>
    private void UpdateAchievement(int id, AchievementChange changeType)
    {
        // Changes that arrive while the panel is closed are ignored, because OnPanelStartOpen
        // rebuilds the whole list on the next open.
        if(!_openClose.IsOpened)
        {
            return ;
        }
        // A claimed reward can change which achievements are shown, so the whole list is rebuilt
        // rather than a single row.
        if(changeType == AchievementChange.Rewarded)
        {
            UpdateAchievements();
            if (playRewardedEffect!=null)
            {
                playRewardedEffect.Execute();
            }
            AchievementConfig config = Singleton<ConfigManager>.Instance.AchievementConfig.GetConfigById(id);
            if(config == null)
            {
                return ;
            }
            UIManager uiMgr = Singleton<UIManager>.Instance;
            // The reward display depends on OpenPanel's result. The RewardPanel component is
            // looked up once and cached in _rewardPanel for later claims.
            if (uiMgr.OpenPanel(PanelType.RewardPanel, false))
            {
                if (_rewardPanel == null)
                {
                    OpenClosePanel panel = uiMgr.GetPanel(PanelType.RewardPanel);
                    if (panel != null)
                    {
                        this._rewardPanel = panel.GetComponent<RewardPanel>();
                    }
                }
                // _rewardList is reused across claims, so it is cleared first to keep rewards from
                // an earlier claim out of this one.
                _rewardList.Clear();
                _rewardList.AddRange(config.RewardItem);
                this._rewardPanel.UpdateReward(_rewardList, null,null,false);
            }
        }
        else
        {
            // Only rows currently bound to this id are updated; achievements scrolled out of view
            // get fresh data later through OnInitializeItem.
            for (int i = 0; i < _achievementItemIconList.Count; i++)
            {
                AchievementItem item = _achievementItemIconList[i];
                if (item.AchievementId == id)
                {
                    item.UpdateAchievement(id);
                }
            }
        }

    }
    /// <summary>
    /// 初始化
    /// </summary>
    private void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        if(!_openClose.IsOpened)
        {
            return ;
        }
        // wrapIndex picks the recycled row object and realIndex the position in the manager's
        // list, so after scrolling, row 2 may show entry 17. This relies on the cache being in the
        // same order as the wrap content's items.
        _achievementItemIconList[wrapIndex].UpdateAchievement(Singleton<GameManager>.Instance.AchievementMgr.CurShowAchievementList[realIndex].AchieveId);

    }
    private void OnInitItemList()
    {
        // Rebuilds the cache from the wrap content's item transforms so that cache index i matches
        // the item at wrapIndex i.
        _achievementItemIconList.Clear();
        List<Transform> itemOldTransList = achievementContent.ItemList;
        for (int i = 0; i < itemOldTransList.Count; i++)
        {
            Transform hosTrans = itemOldTransList[i];
            AchievementItem goScript = hosTrans.GetComponent<AchievementItem>();
            _achievementItemIconList.Add(goScript);
        }
    }

    private void OnAddItem(Transform item)
    {
        // Items the wrap content adds later are appended, which keeps the cache in step with its
        // item list.
        AchievementItem back = item.GetComponent<AchievementItem>();
        _achievementItemIconList.Add(back);
    }
    #region Notification
    public void OnOpenMainPanel()
    {
        // Closes this panel through the main-scene UI manager; nothing happens if that scene
        // singleton is absent.
        MainSceneUIManager mainUI = SceneSingleton<MainSceneUIManager>.Instance;
        if (mainUI != null)
        {
            mainUI.ClosePanel(PanelType.AchievementPanel);
        }
    }
    #endregion

}
