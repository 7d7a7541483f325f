/*
 * Drives the soul resonance panel: a recycled scroll list of resonance groups, a row of icons for
 * the currently selected resonances, and buttons to close, switch to the reactor panel or start
 * selection. Row components are collected when the wrap content builds or adds items. Each row is
 * filled by index from SoulResonanceMgr.SoulReonanceGroupList. Opening the panel triggers a
 * refresh, as do SoulResonanceMgr's init, upgrade and selection events, though the manager events
 * are ignored while the panel is closed.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(OpenClosePanel))]
public class SoulResonancePanel : MonoBehaviour
{
    public UIButton mainBtn;
    public UIButton reactorBtn;
    public UIButton selectBtn;

    public UIWrapContent soulResonanceContent;
    public UIScrollView uIScrollView;
    /// <summary>
    /// Fixed set of slots showing the manager's selected resonances in order; slots beyond the
    /// selection are shown empty.
    /// </summary>
    public List<SoulResonanceIco> selectedSoulResonanceSkillList;

    private OpenClosePanel _openClose;
    /// <summary>
    /// Row components kept in the same order as the wrap content's ItemList, so a wrapIndex can
    /// index this list directly.
    /// </summary>
    private List<SoulResonanceGroupItem> _soulResonanceItemList = new List<SoulResonanceGroupItem>();

    void Awake()
    {
        if (mainBtn == null || reactorBtn == null || selectBtn == null)
        {
            if (Global.DEBUG) Debug.LogWarning("SoulResonancePanel bind error");
            return;
        }

        soulResonanceContent.onInitializeItem += OnInitializeItem;
        soulResonanceContent.OnInitItemList += OnInitItemList;
        soulResonanceContent.OnAddItemEvent += OnAddItem;

        _openClose = GetComponent<OpenClosePanel>();
        _openClose.OnOpenStartEvent += OnPanelOpenStart;

        EventDelegate.Add(mainBtn.onClick, new EventDelegate.Callback(OnOpenMainPanel));
        EventDelegate.Add(reactorBtn.onClick, new EventDelegate.Callback(OnOpenReactorPanel));
        EventDelegate.Add(selectBtn.onClick, new EventDelegate.Callback(OnOpenSelectPanel));

        GameManager gameMgr = Singleton<GameManager>.Instance;
        gameMgr.SoulResonanceMgr.OnSoulResonanceInitEvent           +=  OnSoulResonanceInit;
        gameMgr.SoulResonanceMgr.OnSoulResonanceUpgradeEvent        +=  OnSoulResonanceUpgrade;
        gameMgr.SoulResonanceMgr.OnSelectedSoulResonanceChangedEvent+=  OnSelectedSoulResonanceChanged;
    }

    void OnDestroy()
    {
        var gameMgr = Singleton<GameManager>.Instance;
        if(gameMgr != null)
        {
            gameMgr.SoulResonanceMgr.OnSoulResonanceInitEvent           -=  OnSoulResonanceInit;
            gameMgr.SoulResonanceMgr.OnSoulResonanceUpgradeEvent        -=  OnSoulResonanceUpgrade;
            gameMgr.SoulResonanceMgr.OnSelectedSoulResonanceChangedEvent-=  OnSelectedSoulResonanceChanged;
        }

        if (soulResonanceContent != null)
        {
            soulResonanceContent.onInitializeItem -= OnInitializeItem;
            soulResonanceContent.OnInitItemList -= OnInitItemList;
            soulResonanceContent.OnAddItemEvent -= OnAddItem;
        }
    }

    void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        if (_openClose.IsOpened)
        {
            SoulResonanceMgr mgr = Singleton<GameManager>.Instance.SoulResonanceMgr;
            // wrapIndex picks the pooled row and realIndex picks the data entry, so realIndex must
            // stay below the group count that UpdateSoulResonanceItem feeds into MaxIndex.
            _soulResonanceItemList[wrapIndex].UpdateSoulResonanceGroup(mgr.SoulReonanceGroupList[realIndex]);
        }
    }

    void OnInitItemList()
    {
        // Rebuilt from scratch so the list matches ItemList exactly, with no rows left over from
        // an earlier build.
        _soulResonanceItemList.Clear();
        List<Transform> itemList = soulResonanceContent.ItemList;
        for (int i = 0; i < itemList.Count; ++i)
        {
            Transform item = itemList[i];
            SoulResonanceGroupItem ic = item.GetComponent<SoulResonanceGroupItem>();
            _soulResonanceItemList.Add(ic);
        }
    }

    void OnAddItem(Transform item)
    {
        SoulResonanceGroupItem ic = item.GetComponent<SoulResonanceGroupItem>();
        _soulResonanceItemList.Add(ic);
    }

    void UpdateSoulResonanceItem()
    {
        int soulResonanceCount = Singleton<GameManager>.Instance.SoulResonanceMgr.SoulReonanceGroupList.Count;
        // MaxIndex is the last data index, so 5 groups gives 4. If it already equals that, the
        // rows are refreshed with ForceUpdateItemList; otherwise the new MaxIndex is assigned.
        if(soulResonanceContent.MaxIndex == soulResonanceCount - 1)
        {
            soulResonanceContent.ForceUpdateItemList();
        }
        else
        {
            soulResonanceContent.MaxIndex = soulResonanceCount - 1;
        }
    }

    void UpdateSoulResonanceSelect()
    {
        SoulResonanceMgr mgr = Singleton<GameManager>.Instance.SoulResonanceMgr;
        List<int> soulResonanceList = mgr.SelectSoulResonanceList;
        for(int i = 0; i < selectedSoulResonanceSkillList.Count; ++i)
        {
            // Example: 3 slots and 2 selected ids fill slots 0 and 1 and reset slot 2; with no
            // selection, every slot is reset.
            if(i > soulResonanceList.Count - 1)
            {
                selectedSoulResonanceSkillList[i].ResetEmptySkill();
            }
            else
            {
                selectedSoulResonanceSkillList[i].UpdateSoulResonance(mgr.GetSoulResonance(soulResonanceList[i]));
            }
        }
    }

    #region 事件处理
    void OnPanelOpenStart(object param)
    {
        UpdateSoulResonanceItem();
        uIScrollView.ResetPosition();
        UpdateSoulResonanceSelect();
    }

    void OnSoulResonanceInit()
    {
        if (!_openClose.IsOpened) return;
        UpdateSoulResonanceItem();
        UpdateSoulResonanceSelect();
    }

    void OnSelectedSoulResonanceChanged()
    {
        if (!_openClose.IsOpened) return;
        UpdateSoulResonanceSelect();
    }

    void OnSoulResonanceUpgrade(int soulResonanceId)
    {
        if (!_openClose.IsOpened) return;
        // An upgrade only refreshes the group rows, so the selected slots are left as they are.
        UpdateSoulResonanceItem();
    }

    void OnOpenMainPanel()
    {
        MainSceneUIManager mgr = SceneSingleton<MainSceneUIManager>.Instance;
        if (mgr != null)
        {
            mgr.ClosePanel(PanelType.SoulResonancePanel);
        }
    }

    void OnOpenReactorPanel()
    {
        _openClose.Close();
        Singleton<UIManager>.Instance.OpenPanel(PanelType.ReactorPanel, false);
    }

    void OnOpenSelectPanel()
    {
        // Either opens the selection panel or shows a tip when nothing is unlocked; the bool that
        // Select returns is not used here.
        SoulResonanceSelectUtility.Select();
    }

    #endregion
}
