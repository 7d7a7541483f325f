/*
 * Main screen of the portrait-setup feature. It shows a wrap list of characters filtered by grade,
 * totals per grade, and the summed bonus attributes. It forwards refreshes to whichever detail
 * sub-panels are open. The data comes from GameManager's RoleSchemaMgr. Its events drive the
 * panel: list refreshes, rewards, unlock notices, errors, timer ticks and training results. The
 * grade filter buttons only ask the manager to change the show type. On refresh, a character that
 * can be activated automatically opens the activation detail panel.
 */
using System.Collections.Generic;
using UnityEngine;

public class RoleSchemaMainPanel : MonoBehaviour
{
    public OpenClosePanel _activePortraitDetailPanel;
    //每个角色的立绘明细
    public OpenClosePanel _roleSchemaCollectDetail; //已收集列表
    public OpenClosePanel _roleSchemaAttributesDetail; //养成列表
    public OpenClosePanel _roleSchemaActivePortraitDetail; //可激活立绘详细
    public OpenClosePanel _roleSchemaDetailPanel; //立绘详细面板
    public UIWrapContent _wrapContent;
    public UIScrollView _portaitScrollView;
    public UIButton _showAllBtn;
    public UIButton _showRBtn;
    public UIButton _showSRBtn;
    public UIButton _showSSRBtn;
    public UILabel _rLevelLbl;
    public UILabel _srLevelLbl;
    public UILabel _ssrLevelLbl;
    public UILabel _atkLbl;
    public UILabel _defLbl;
    public UILabel _hpLbl;
    public UILabel _staLbl;
    public UILabel _critLbl;
    private OpenClosePanel _selfOpenClosePanel;
    private List<RoleSchemaPortraitItem> _cachePortraitList = new List<RoleSchemaPortraitItem>();

    private void Awake()
    {
        if(_activePortraitDetailPanel == null 
            || _roleSchemaCollectDetail == null 
            || _roleSchemaAttributesDetail == null 
            || _roleSchemaActivePortraitDetail == null 
            || _roleSchemaDetailPanel == null 
            || _roleSchemaAttributesDetail == null
            || _wrapContent == null 
            || _portaitScrollView == null 
            || _showAllBtn == null 
            || _showRBtn == null 
            || _showSRBtn == null 
            || _showSSRBtn == null 
            || _rLevelLbl == null 
            || _srLevelLbl == null 
            || _ssrLevelLbl == null 
            || _atkLbl == null 
            || _defLbl == null 
            || _hpLbl == null 
            || _staLbl == null 
            || _critLbl == null)
        {
            if(Global.DEBUG)
                Debug.LogWarning("RoleSchemaMainPanel bind error!");
            // When a binding is missing, neither the wrap callbacks nor the manager events are
            // subscribed, and the panel never fills.
            return;
        }
        _wrapContent.onInitializeItem += OnInitializeItem;
        _wrapContent.OnInitItemList += OnInitItemList;
        _wrapContent.OnAddItemEvent += OnAddItem;
        _selfOpenClosePanel = GetComponent<OpenClosePanel>();
        BindEvent();
    }

    private void OnPanelStartOpen(object param)
    {

        RefreshUI();
    }

    /// <summary>
    /// The pending activation check runs first, then the list, scroll position and totals. Any
    /// sub-panel that is already open is refreshed last, so it reads the same manager data.
    /// </summary>
    private void RefreshUI()
    {
        CheckCanActiveSchema();
        UpdateConent();
        _portaitScrollView.ResetPosition();
        SetGradeLevel();
        SetAtrributes();
        if(_roleSchemaDetailPanel.IsOpened)
        {
            _roleSchemaDetailPanel.GetComponent<RoleSchemaDetailPanel>().RefreshUI();
        }
        if(_roleSchemaCollectDetail.IsOpened)
        {
            _roleSchemaCollectDetail.GetComponent<RoleSchemaCollectDetail>().RefreshUI();
        }
        if(_roleSchemaAttributesDetail.IsOpened)
        {
            _roleSchemaAttributesDetail.GetComponent<RoleSchemaAttributesDetail>().RefreshUI();
        }
        if(_roleSchemaActivePortraitDetail.IsOpened)
        {
            _roleSchemaActivePortraitDetail.GetComponent<RoleSchemaActivePortraitDetail>().RefreshUI();    
        }
        
    }

    private void UpdateConent()
    {
        List<RoleSchemaData> schemaList = GameManager.Instance.RoleSchemaMgr.CurShowSchemaList;
        // If the last index (count minus one) is unchanged, the visible items are refreshed
        // explicitly. For example, a filtered list of 6 keeps MaxIndex 5, and an empty list gives
        // -1.
        if (_wrapContent.MaxIndex == schemaList.Count - 1)
        {
            _wrapContent.ForceUpdateItemList();
        }
        else
        {
            _wrapContent.MaxIndex = schemaList.Count - 1;
        }
        
    }

    private void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        // Item callbacks are ignored while the panel is not open.
        if(!_selfOpenClosePanel.IsOpened)
            return;
        // realIndex indexes the manager's current filtered list, so that list must not shrink
        // between setting MaxIndex and this callback.
        _cachePortraitList[wrapIndex].UpdateData(GameManager.Instance.RoleSchemaMgr.CurShowSchemaList[realIndex]);
    }

    private void OnInitItemList()
    {
        _cachePortraitList.Clear();
        List<Transform> itemLists = _wrapContent.ItemList;
        for(int i = 0; i < itemLists.Count; i++)
        {
            Transform trans = itemLists[i];
            RoleSchemaPortraitItem roleSchemaPortraitItem = trans.GetComponent<RoleSchemaPortraitItem>();
            _cachePortraitList.Add(roleSchemaPortraitItem);
        }
    }

    private void OnAddItem(Transform item)
    {
        RoleSchemaPortraitItem roleSchemaPortraitItem = item.GetComponent<RoleSchemaPortraitItem>();
        _cachePortraitList.Add(roleSchemaPortraitItem);
    }

    private void SetGradeLevel()
    {
        // The R label shows grade C, the SR label grade B, and the SSR label grade A. The filter
        // buttons below use the same mapping.
        _rLevelLbl.text = GameManager.Instance.RoleSchemaMgr.GetGradeLevelByGradeType(CharacterGradeType.C).ToString();
        _srLevelLbl.text = GameManager.Instance.RoleSchemaMgr.GetGradeLevelByGradeType(CharacterGradeType.B).ToString();
        _ssrLevelLbl.text = GameManager.Instance.RoleSchemaMgr.GetGradeLevelByGradeType(CharacterGradeType.A).ToString();
    }

    private void SetAtrributes()
    {
        CharacterAttributesMin attributesMin = GameManager.Instance.RoleSchemaMgr.GetTotalAddtionAttributes();
        // Each total is rounded up for display; for example, an attack bonus of 12.1 shows as 13.
        _atkLbl.text = Mathf.CeilToInt(attributesMin.atk).ToString();
        _defLbl.text = Mathf.CeilToInt(attributesMin.def).ToString();
        _hpLbl.text = Mathf.CeilToInt(attributesMin.hp).ToString();
        _staLbl.text = Mathf.CeilToInt(attributesMin.sta).ToString();
        _critLbl.text = Mathf.CeilToInt(attributesMin.crit).ToString();
    }

    private void CheckCanActiveSchema()
    {
        // Only the first activatable id is shown. After that panel finishes closing, this check
        // runs again, so the panel reopens with whatever id is first in the list at that moment.
        List<int> activeSchema = GameManager.Instance.RoleSchemaMgr.CanActiveSchemaList;
        if(activeSchema.Count > 0)
        {
            _activePortraitDetailPanel.Open(false, activeSchema[0]);
        }
    }

    private void OnResErrorEvent(int errorId)
    {
        // Errors are shown only while this panel is open. Each listed error code maps to its own
        // localized tip, and any other code shows nothing.
        if(!_selfOpenClosePanel.IsOpened)
            return;
        MessageError retId = (MessageError)errorId;
        if (retId == MessageError.ROLE_SCHEMA_NOT_EXIST_ERROR)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(159911));
        }
        else if (retId == MessageError.ROLE_SCHEMA_ALREADY_ACTIVE_ERROR)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(159912));
        }
        else if (retId == MessageError.FUNCTION_NOT_OPEN)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(159913));
        }
        else if (retId == MessageError.ROLE_SCHEMA_PORTRAIT_NOT_EXIST_ERROR)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(159914));
        }
        else if (retId == MessageError.ROLE_SCHEMA_DAILY_COUNT_OVER)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(159915));
        }
        else if (retId == MessageError.CONFIG_ERROR)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(159916));
        }
        else if(retId == MessageError.COST_ITEM_NOT_ENOUGH)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(159917));
        }
    }

    private void OnRefresRoleSchemaList()
    {
        RefreshUI();
    }

    /// <summary>
    /// Shows the given rewards in the shared reward panel. It does this only while this panel is
    /// open, and only if the reward panel and its script can be found. The panel is opened before
    /// the reward list is filled in.
    /// </summary>
    public void OnGetReward(List<ItemInfo> rewardList)
    {
        if(!_selfOpenClosePanel.IsOpened)
            return;
        OpenClosePanel rewardPanel = Singleton<UIManager>.Instance.GetPanel(PanelType.RewardPanel);
        if(rewardPanel == null)
			return;
		RewardPanel ReawrdPanelScript = rewardPanel.GetComponent<RewardPanel>();
		if(ReawrdPanelScript == null)
		{
			if(Global.DEBUG)
				Debug.LogWarning("RewardPanel is missing");
			return;
		}
		rewardPanel.Open(false, null);
		ReawrdPanelScript.UpdateReward(rewardList, null, null, false);
	}

    private void OnShowAllBtnClick()
    {
        // CharacterGradeType.None is used as the show-all filter.
        GameManager.Instance.RoleSchemaMgr.ChangeShowType(CharacterGradeType.None);
    }

    private void OnShowRBtnClick()
    {
        GameManager.Instance.RoleSchemaMgr.ChangeShowType(CharacterGradeType.C);   
    }

    private void OnShowSRBtnClick()
    {
        GameManager.Instance.RoleSchemaMgr.ChangeShowType(CharacterGradeType.B);   
    }

    private void OnShowSSRBtnClick()
    {
        GameManager.Instance.RoleSchemaMgr.ChangeShowType(CharacterGradeType.A);   
    }

    private void OnActivePortraitDetailPanelCloseFinished()
    {
        CheckCanActiveSchema();
    }

    private void OnNewSpecailSchemaUnlock()
    {
        Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(159924));
    }

    private void OnRefreshTimeUpdate()
    {
        if(!_selfOpenClosePanel.IsOpened)
            return;
        // Only the hint marker of each pooled item is rechecked, not its whole data, so
        // timer-based hint changes appear without rebuilding the list.
        for(int i = 0, iMax = _cachePortraitList.Count; i < iMax; i++)
        {
            _cachePortraitList[i].UpdateHit();
        }
    }

    private void OnRoleSchemaTrainReslut()
    {
        // After a training result, only the grade totals and attributes are updated, and the list
        // stays as it is.
        SetGradeLevel();
        SetAtrributes();
    }

    private void BindEvent()
    {
        _selfOpenClosePanel.OnOpenStartEvent += OnPanelStartOpen;
        EventDelegate.Add(_showAllBtn.onClick, OnShowAllBtnClick);
        EventDelegate.Add(_showRBtn.onClick, OnShowRBtnClick);
        EventDelegate.Add(_showSRBtn.onClick, OnShowSRBtnClick);
        EventDelegate.Add(_showSSRBtn.onClick, OnShowSSRBtnClick);
        GameManager.Instance.RoleSchemaMgr.OnRefresRoleSchemaListEvent += OnRefresRoleSchemaList;
        GameManager.Instance.RoleSchemaMgr.OnGetRewardEvent += OnGetReward;
        GameManager.Instance.RoleSchemaMgr.OnNewSpecailSchemaUnlockEvent += OnNewSpecailSchemaUnlock;
        _activePortraitDetailPanel.OnCloseFinishedEvent += OnActivePortraitDetailPanelCloseFinished;
        GameManager.Instance.RoleSchemaMgr.OnErrorEvent += OnResErrorEvent;
        GameManager.Instance.RoleSchemaMgr.OnRefreshTimeUpdateEvent += OnRefreshTimeUpdate;
        GameManager.Instance.RoleSchemaMgr.OnRoleSchemaTrainReslutEvent += OnRoleSchemaTrainReslut;
    }

    private void UnBindEvent()
    {
        if(_selfOpenClosePanel)
        {
            _selfOpenClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
        }
        GameManager gm = GameManager.Instance;
        // During teardown GameManager may already be destroyed. Unity's bool conversion then
        // reports false, so the manager unsubscriptions are skipped.
        if(gm)
        {
            GameManager.Instance.RoleSchemaMgr.OnRefresRoleSchemaListEvent -= OnRefresRoleSchemaList;
            GameManager.Instance.RoleSchemaMgr.OnGetRewardEvent -= OnGetReward;
            GameManager.Instance.RoleSchemaMgr.OnNewSpecailSchemaUnlockEvent -= OnNewSpecailSchemaUnlock;
            _activePortraitDetailPanel.OnCloseFinishedEvent -= OnActivePortraitDetailPanelCloseFinished;
            GameManager.Instance.RoleSchemaMgr.OnErrorEvent -= OnResErrorEvent;
            GameManager.Instance.RoleSchemaMgr.OnRefreshTimeUpdateEvent -= OnRefreshTimeUpdate;
            GameManager.Instance.RoleSchemaMgr.OnRoleSchemaTrainReslutEvent -= OnRoleSchemaTrainReslut;
        }
    }

    private void OnDestroy()
    {
        UnBindEvent();
    }
}
