/*
 * Runs the meridians screen. When opening starts, it binds MeridiansMgr events, collects the
 * MeridiansItem groups once and redraws. Closing unbinds the events. The redraw shows only the
 * group for the current level, sets the level-up button, lists item costs at breakthrough steps
 * and shows the current bonus attributes. Server errors are turned into localized tips only while
 * the panel is open.
 */
using System.Collections.Generic;
using UnityEngine;

public class MeridiansPanel:MonoBehaviour {
    private OpenClosePanel _selfOpenClose;
    public Transform _levelsParent;
    private MeridiansItem[] _meridiansItems;
    public GameObject _levelUpGo;
    public UILabel _leveUpLbl;
    public UILabel _levelLbl;
    public UIGrid _grid;
    public Transform _parent;
    public ItemIconInfo _temp;
    public GameObject _atkGo;
    public UILabel _atkLbl;
    public GameObject _defGo;
    public UILabel _defLbl;
    public GameObject _hpGo;
    public UILabel _hpLbl;
    public GameObject _staGo;
    public UILabel _staLbl;

    private List<ItemIconInfo> _cacheList = new List<ItemIconInfo>();

    private void Awake(){
        // Any missing field stops Awake before the open/close events are subscribed, so the panel
        // then never refreshes.
        if (_levelsParent == null || _levelUpGo == null || _leveUpLbl == null || _levelLbl == null || _grid == null || _parent == null || _temp == null || _atkGo == null || _defGo == null || _defLbl == null || _hpGo == null || _hpLbl == null || _staGo == null || _staLbl == null){
            if(Global.DEBUG){
                Debug.LogWarning("MeridiansPanel bind error!");
            }
            return;
        }

        // OpenClosePanel is expected on the same object; it is not required by an attribute.
        _selfOpenClose = GetComponent<OpenClosePanel>();
        _selfOpenClose.OnOpenStartEvent += OnPanelStartOpen;
        _selfOpenClose.OnCloseStartEvent += OnPanelStartClose;

        UIEventListener.Get(_levelUpGo).onClick = OnLevelUp;
    }

    private void OnLevelUp(GameObject go){
        // A false result shows a tip; success is reflected later through
        // OnRefreshMeridiansInfoEvent.
        bool needItems = GameManager.Instance.MeridiansMgr.ReqMeridiansActiveMessage();
        if(!needItems){
            AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr(159921), null);
        }
    }

    private void RefreshUI(){
        int curShowIndex = GetCurShowIndex();
        // Only the current group is refreshed; all others are hidden.
        for(int i=0, count=_meridiansItems.Length; i<count; ++i){
            if(i != curShowIndex){
                _meridiansItems[i].SetActive(false);
            }else{
                _meridiansItems[i].RefreshUI(GameManager.Instance.MeridiansMgr.CurId);
            }
        }

        // The hundreds part of CurId is the level, e.g. CurId 305 shows level 3 and, through
        // GetCurShowIndex, group index 2.
        _levelLbl.text = (GameManager.Instance.MeridiansMgr.CurId / 100).ToString();
        // At the last item, both the cost list and the level-up button are hidden.
        if(GameManager.Instance.MeridiansMgr.IsLastItem()){
            _parent.gameObject.SetActive(false);
            _levelUpGo.SetActive(false);
        }else{
            _levelUpGo.SetActive(true);
            if(GameManager.Instance.MeridiansMgr.CurIdIsIsBreakthroughItem()){
                _parent.gameObject.SetActive(true);
                MeridiansConfig config = ConfigManager.Instance.MeridiansConfig.GetConfigById(GameManager.Instance.MeridiansMgr.CurId);
                SetConsum(config.NeedItem, _cacheList, _temp, _parent);
                _leveUpLbl.text = LanUtil.GetLanStr(2402);
                // Lays out the grid again after icons may have been added or re-enabled.
                _grid.Reposition();
            }else{
                _parent.gameObject.SetActive(false);
                _leveUpLbl.text = LanUtil.GetLanStr(2403);
            }
        }
        UpdateAttribute();
    }

    private void UpdateAttribute(){
        CharacterAttributesMin curAttri = GameManager.Instance.MeridiansMgr.CurAddtionAttri;
        _atkLbl.text = curAttri.atk.ToString();
        _defLbl.text = curAttri.def.ToString();
        _hpLbl.text = curAttri.hp.ToString();
        _staLbl.text = curAttri.sta.ToString();
    }

    /// <summary>
    /// Hides every child of parent, then reuses cached icons in order and creates new ones from
    /// template only for the extra entries. For example, 3 needs with 2 cached icons reuses both
    /// and instantiates one more into the cache. Each icon shows the owned count against the needed
    /// count.
    /// </summary>
    public static void SetConsum(ItemNeed[] needItems, List<ItemIconInfo> itemIconInfos, ItemIconInfo template, Transform parent){
        int len = needItems.Length;
        int listLen = itemIconInfos.Count;

        for(int i=0, count=parent.childCount; i<count;++i){
            parent.GetChild(i).gameObject.SetActive(false);
        }

        for(int i=0;i<len;++i){
            ItemIconInfo info = null;
            if(i<listLen){
                info = itemIconInfos[i];
            }else{
                info = GameObject.Instantiate(template, parent) as ItemIconInfo;
                itemIconInfos.Add(info);
            }
            ItemNeed need = needItems[i];
            int count = ItemUtil.GetItemCount(need.id);
            info.SetItem(need.id, count, need.count, null, 0);
            info.SetActive(true);
        }
    }

    private int GetCurShowIndex(){
        // Groups are zero-based while the level from CurId is one-based.
        int index = GameManager.Instance.MeridiansMgr.CurId / 100;
        return index - 1;
    }

    private void InitMeridiansItems(){
        // Children are gathered only once, in hierarchy order, which must match the level order.
        if(_meridiansItems == null){
            _meridiansItems = _levelsParent.GetComponentsInChildren<MeridiansItem>();
        }
    }

    private void OnPanelStartOpen(object param){
        // Events are bound on each open and removed when closing starts, so the handlers only run
        // around a visible panel.
        BindEvent();
        InitMeridiansItems();
        RefreshUI();
    }

    private void OnRefreshMeridiansInfo(){
        if(!_selfOpenClose.IsOpened){
            return;
        }
        RefreshUI();
    }

    private void OnPanelStartClose(){
        UnBindEvent();
    }

    private void OnResErrorEvent(int errorId){
        if(!_selfOpenClose.IsOpened){
            return;
        }
        MessageError error = (MessageError)errorId;
        // Error codes without a mapping here are ignored.
        if(error == MessageError.MERIDIANS_LEVEL_MAX_ERROR){
            AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr(159925), null);
        }else if(error == MessageError.MERIDIANS_STAR_NOT_ENOUGH){
            AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr(159926), null);
        }else if(error == MessageError.COST_ITEM_NOT_ENOUGH){
            AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr(159917), null);
        }
    }

    private void BindEvent(){
        GameManager.Instance.MeridiansMgr.OnRefreshMeridiansInfoEvent += OnRefreshMeridiansInfo;
        GameManager.Instance.MeridiansMgr.OnErrorMessageEvent += OnResErrorEvent;
    }

    private void UnBindEvent(){
        GameManager.Instance.MeridiansMgr.OnRefreshMeridiansInfoEvent -= OnRefreshMeridiansInfo;
        GameManager.Instance.MeridiansMgr.OnErrorMessageEvent -= OnResErrorEvent;
    }
}
