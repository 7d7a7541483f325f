/*
 * Runs the memory road screen: a wrapped scroll list of stage rows, the remaining and buy-able
 * attempt counts, the extra reward counters and the accumulated reward button. Awake subscribes to
 * OpenClosePanel, UIWrapContent and MemoryRoadMgr events for the component's whole life, and
 * OnDestroy removes them. Handlers for MemoryRoadMgr events return early while the panel is not
 * opened, so updates only reach a visible screen. Each wrap row is a MemoryRoadStage holding two
 * stage ids taken in pairs from CurMemoryRoadList. Opening refreshes the rows first, then centers
 * the current stage and attaches the arrow to it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class MemoryRoadPanel:MonoBehaviour {
    public UIButton btnHome;
    public UIButton btnAddTimes;
    public UIButton btnGetReward;
    public UILabel labelLeftTimes;
    public UILabel labelAddCost;
    public UILabel labelRewarText;
    public UIScrollView scrollView;
    public UILabel labelMemoryRoadLayer;
    public MemoryRoadExtraRewardItem[] extraRewardCountList;
    public GameObject arrow;
    public UIWrapContent wrapStage;

    /// <summary>
    /// Row components that mirror wrapStage.ItemList and are indexed by wrapIndex in OnUpdateItem.
    /// </summary>
    private List<MemoryRoadStage> _stageList = new List<MemoryRoadStage>();

    private OpenClosePanel _openClosePanel;

    private void Awake(){
        // Only logs; startup continues even when fields are unbound. UpdateExtraRewarInfo writes
        // to extraRewardCountList by index, hence the minimum of two entries.
        if (btnHome == null || btnAddTimes == null || labelLeftTimes == null || labelRewarText == null || arrow == null || labelAddCost == null || extraRewardCountList.Length < 2 || scrollView == null || labelMemoryRoadLayer == null){
            if(Global.DEBUG){
                Debug.LogError("MemoryRoadPanel component not bind!");
            }
        }
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnOpenStart;
        wrapStage.onInitializeItem += OnUpdateItem;
        wrapStage.OnInitItemList += OnInitItemList;
        wrapStage.OnAddItemEvent += OnAddItem;
        EventDelegate.Add(btnHome.onClick, OnOpenMainPanel);
        EventDelegate.Add(btnAddTimes.onClick, OnAddTimesClick);
        EventDelegate.Add(btnGetReward.onClick, OnGetRewardClick);
        MemoryRoadMgr memoryRoadMgr = GameManager.Instance.MemoryRoadMgr;
        memoryRoadMgr.LeftTimesChangedEvent += OnLeftTimesChanged;
        memoryRoadMgr.MemoryRoadExtraRewardEvent += OnMemoryRoadExtraReward;
        memoryRoadMgr.AccumulatedRewardCoolingTimeTickEvent += AccumulatedRewardCoolingTimeTick;
        memoryRoadMgr.PrepareMemoryRoadEvent += OnPrepareMemoryRoad;
        memoryRoadMgr.CanGetAccumulatedRewardStateChangedEvent += OnCanGetAccumulatedRewardStateChanged;
    }

    private void Update(){
        // limit view
        UIPanel panel = scrollView.panel;
        float offsetY = panel.clipOffset.y;
        // Keeps the clip offset between -824 and -172 by moving the view back by the overshoot,
        // e.g. an offsetY of -100 moves it by 72.
        if (offsetY > -172) {
            scrollView.MoveRelative(new Vector3(0, offsetY + 172));
        }
        if (offsetY < -824) {
            scrollView.MoveRelative(new Vector3(0, offsetY + 824));
        }
    }

    private void OnDestroy(){
        if(_openClosePanel != null){
            _openClosePanel.OnOpenStartEvent -= OnOpenStart;
        }
        if(wrapStage != null){
            wrapStage.onInitializeItem -= OnUpdateItem;
            wrapStage.OnInitItemList -= OnInitItemList;
            wrapStage.OnAddItemEvent -= OnAddItem;
        }
        GameManager gameManager = GameManager.Instance;
        if(gameManager != null){
            gameManager.MemoryRoadMgr.LeftTimesChangedEvent -= OnLeftTimesChanged;
            gameManager.MemoryRoadMgr.MemoryRoadExtraRewardEvent -= OnMemoryRoadExtraReward;
            gameManager.MemoryRoadMgr.AccumulatedRewardCoolingTimeTickEvent -= AccumulatedRewardCoolingTimeTick;
            gameManager.MemoryRoadMgr.PrepareMemoryRoadEvent -= OnPrepareMemoryRoad;
            gameManager.MemoryRoadMgr.CanGetAccumulatedRewardStateChangedEvent -= OnCanGetAccumulatedRewardStateChanged;
        }
    }

    /// <summary>
    /// Row realIndex holds list positions 2*realIndex and 2*realIndex+1, e.g. row 3 shows ids at 6
    /// and 7.
    /// </summary>
    private void OnUpdateItem(GameObject go, int wrapIndex, int realIndex){
        if(!_openClosePanel.IsOpened){
            return;
        }
        MemoryRoadMgr memoryRoadMgr = GameManager.Instance.MemoryRoadMgr;
        List<int> memoryRoadIdList = memoryRoadMgr.CurMemoryRoadList;
        int rightIndex = realIndex * 2 + 1;
        int leftIndex = realIndex * 2;
        // An id of 0 means no stage, and MemoryRoadStage.Init hides that slot; this happens for
        // the last row of an odd-length list.
        int rightId = 0;
        if (rightIndex < memoryRoadIdList.Count) {
            rightId = memoryRoadIdList[rightIndex];
        }else{
            Debugger.LogWarning(string.Format("invalid index :{0} for memoryroadList", rightIndex));
        }

        int leftId = 0;
        if (leftIndex < memoryRoadIdList.Count) {
            leftId = memoryRoadIdList[leftIndex];
        }else{
            Debugger.LogWarning(string.Format("invalid index :{0} for memoryroadList", leftIndex));
        }
        // The right id fills item1 and the left id fills item2; wrapIndex also becomes the widget
        // depth.
        _stageList[wrapIndex].Init(wrapIndex, rightId, leftId);
    }

    /// <summary>
    /// Rebuilds the lookup from the wrap content's current children, keeping their order so
    /// wrapIndex matches.
    /// </summary>
    private void OnInitItemList(){
        _stageList.Clear();
        List<Transform> itemList = wrapStage.ItemList;
        for(int i=0; i<itemList.Count; ++i){
            Transform tran = itemList[i];
            MemoryRoadStage stage = tran.GetComponent<MemoryRoadStage>();
            _stageList.Add(stage);
        }
    }

    private void OnAddItem(Transform item){
        MemoryRoadStage stage = item.GetComponent<MemoryRoadStage>();
        _stageList.Add(stage);
    }

    private void OnUpdateMailList(){
        if(!_openClosePanel.IsOpened){
            return;
        }
        SetAllMailList();
    }

    private void SetAllMailList(){
        MemoryRoadMgr tempMgr = GameManager.Instance.MemoryRoadMgr;
        // Rounds up to whole rows, e.g. 7 ids give 4 rows and MaxIndex 3.
        int tempCount = (tempMgr.CurMemoryRoadList.Count + 1) / 2;
        // When the row count is unchanged the rows are repainted explicitly; otherwise a new
        // MaxIndex is assigned.
        if(wrapStage.MaxIndex == tempCount - 1){
            wrapStage.ForceUpdateItemList();
        }else{
            wrapStage.MaxIndex = tempCount - 1;
        }
    }

    private void OnOpenStart(object param){
        OnUpdateMailList();
        UpdateLeftTimes();
        // Must run before IsPassTimesChanged is cleared, because each reward item reads that flag
        // to decide on its delayed redraw.
        UpdateExtraRewarInfo();
        MemoryRoadMgr memoryRoadMgr = GameManager.Instance.MemoryRoadMgr;
        memoryRoadMgr.IsPassTimesChanged = false;
        labelMemoryRoadLayer.text = string.Format(LanUtil.GetLanStr(103004), memoryRoadMgr.MemoryRoadGroup);
        // Centering and arrow placement search _stageList by stage id, so both depend on the rows
        // having just been filled above.
        ShowCurSelectItem();
        UpdateArrowPosition();
    }

    private void ShowCurSelectItem(){
        int curSelectId = GameManager.Instance.MemoryRoadMgr.CurMemoryRoadId;
        // Returns null when the current stage is not in any built row, and then nothing is
        // centered.
        MemoryRoadStage item = GetStageItem(curSelectId);
        if(item != null){
            //center item
            scrollView.CenterOn(item.transform, true);
        }
    }

    private void UpdateArrowPosition(){
        Transform parent = null;
        int curSelectId = GameManager.Instance.MemoryRoadMgr.CurMemoryRoadId;
        // The first row holding the id wins; if none does, the arrow keeps its previous parent.
        for(int i=0; i<_stageList.Count; ++i){
            MemoryRoadStage stage = _stageList[i];
            Transform tempTran = stage.GetLevelTransform(curSelectId);
            if(tempTran != null){
                parent = tempTran;
                break;
            }
        }
        if(parent != null){
            arrow.transform.parent = parent;
        }else if(Global.DEBUG){
            Debug.LogWarning(string.Format("Can't find MemoryRoadStage for id:{0}", curSelectId));
        }
    }

    private MemoryRoadStage GetStageItem(int id){
        for(int i=0; i<_stageList.Count; ++i){
            MemoryRoadStage item = _stageList[i];
            if(item.IsItemInMe(id)){
                return item;
            }
        }
        if(Global.DEBUG){
            Debug.LogWarning(string.Format("Can't find MemoryRoadStage for id:{0}", id));
        }
        return null;
    }


    private void OnPrepareMemoryRoad(){
        if(!_openClosePanel.IsOpened){
            return;
        }
        // Passes this panel to the battle panel it opens.
        _openClosePanel.ClosePanel();
        UIManager.Instance.OpenPanel(PanelType.SingleBattlePanel, false, null, _openClosePanel);
    }

    private void OnCanGetAccumulatedRewardStateChanged(bool canGetReward){
        if(!_openClosePanel.IsOpened){
            return;
        }
        UpdateExtraRewarInfo();
    }

    private void OnMemoryRoadExtraReward(List<ItemInfo> rewardItems){
        if(!_openClosePanel.IsOpened){
            return;
        }
        UIManager uiMgr = UIManager.Instance;
        // The reward list is only shown when the panel opens successfully.
        if (uiMgr.OpenPanel(PanelType.RewardPanel, false, null, null)) {
            OpenClosePanel rewardPanel = uiMgr.GetPanel(PanelType.RewardPanel);
            RewardPanel panel = rewardPanel.GetComponent<RewardPanel>();
            panel.UpdateReward(rewardItems, null, null, false);
        }
    }


    private void AccumulatedRewardCoolingTimeTick(){
        if(!_openClosePanel.IsOpened){
            return;
        }
        UpdateRewarTextTick();
    }

    private void UpdateExtraRewarInfo(){
        int[] rewardItemList = MemoryRoadMgr.GetMemoryRoadSetting().CycleRewardPreview;
        // One counter per preview item in the same order; the array must not be longer than
        // extraRewardCountList.
        for(int i=0; i<rewardItemList.Length; ++i){
            int itemId = rewardItemList[i];
            extraRewardCountList[i].UpdateItemInfo(itemId);
        }
        UpdateRewarBtn();
    }

    private void UpdateRewarBtn(){
        MemoryRoadMgr memoryRoadMgr = GameManager.Instance.MemoryRoadMgr;
        // Three states: claimable, cooling down while AccumulatedRewardDic holds entries, or
        // nothing accumulated, which shows the same text as claimable with the button disabled.
        if(memoryRoadMgr.CanGetAccumulatedReward){
            btnGetReward.isEnabled = true;
            labelRewarText.text = LanUtil.GetLanStr(101100);
        }else{
            btnGetReward.isEnabled = false;
            if(memoryRoadMgr.AccumulatedRewardDic.Count > 0){
                // in cd
                UpdateRewarTextTick();
            }else{
                // no right
                labelRewarText.text = LanUtil.GetLanStr(101100);
            }
        }
    }

    private void UpdateRewarTextTick(){
        // Called on each cooling tick to redraw the countdown text.
        float time = GameManager.Instance.MemoryRoadMgr.AccumulatedRewardCoolingTime;
        string timeTxt = StringBuilderExtension.TimeToString2(time);
        labelRewarText.text = string.Format(LanUtil.GetLanStr(103002), timeTxt);
    }

    private void OnLeftTimesChanged(){
        if(!_openClosePanel.IsOpened){
            return;
        }
        UpdateLeftTimes();
    }

    private void UpdateLeftTimes(){
        MemoryRoadMgr memoryRoadMgr = GameManager.Instance.MemoryRoadMgr;
        int leftTimes = memoryRoadMgr.LeftMemoryRoadTimes;
        labelLeftTimes.text = string.Format(LanUtil.GetLanStr(45), leftTimes);
        // Buying is offered only once all attempts are used up.
        btnAddTimes.isEnabled = leftTimes == 0;
        labelAddCost.text = string.Format(LanUtil.GetLanStr(2513), memoryRoadMgr.AddTimesCost);
    }

    private void OnAddTimesClick(){
        AddMemoryRoadTimes(true);
    }

    /// <summary>
    /// Static so that MemoryRoadItemController can show the same prompt when a stage cannot be
    /// prepared. If purchases remain, it asks for confirmation with the cost and the remaining
    /// count. Otherwise it shows a tip chosen by showPromoteVip and by whether the VIP privilege is
    /// already at its maximum.
    /// </summary>
    public static void AddMemoryRoadTimes(bool showPromoteVip){
        GameManager gameMgr = GameManager.Instance;
        MemoryRoadMgr memoryRoadMgr = gameMgr.MemoryRoadMgr;
        int leftBuyTimes = memoryRoadMgr.LeftBuyTimes;
        AlertMgr am = AlertMgr.Instance;
        if(leftBuyTimes > 0){
            int cost = memoryRoadMgr.AddTimesCost;
            am.OpenYesOrNoPanel(string.Format(LanUtil.GetLanStr(103006), cost, leftBuyTimes), OnAddMemoryRoadTimes, null, null, true);
        }else{
            string content = string.Empty;
            if(showPromoteVip){
                if(gameMgr.VipMgr.GetVipInfo(PrivilegeID.BuyMemoryRoadTimes).IsMaxValue()){
                    content = LanUtil.GetLanStr(2307);
                }else{
                    content = LanUtil.GetLanStr(6524);
                }
            }else{
                content = LanUtil.GetLanStr(2506);
            }
            am.OpenSimpleTips(content, null);
        }
    }

    private static void OnAddMemoryRoadTimes(bool yesOrNo){
        if(!yesOrNo){
            return;
        }
        // Of the purchase results, only NotEnoughSoul is handled here.
        BuyMemoryRoadTimesResult isSucceed = GameManager.Instance.MemoryRoadMgr.AddMemoryRoadTimes();
        if(isSucceed == BuyMemoryRoadTimesResult.NotEnoughSoul){
            AlertMgr.Instance.NoticeRechargeSoul();
        }
    }

    private void OnGetRewardClick(){
        GameManager.Instance.MemoryRoadMgr.GetAccumulatedReward();
    }

    private void OnOpenMainPanel(){
        MainSceneUIManager mainSceneUIMgr = SceneSingleton<MainSceneUIManager>.Instance;
        if(mainSceneUIMgr != null){
            // Does nothing when no MainSceneUIManager exists in the scene.
            mainSceneUIMgr.ClosePanel(PanelType.MemoryRoadPanel);
        }
    }


}
