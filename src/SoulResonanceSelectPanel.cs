/*
 * Lets the player pick from the unlocked resonances, using a working selection held by
 * SelectSoulResonanceMgr. Opening the panel seeds that manager with the list passed as the open
 * parameter. It then fills the recycled rows from UnlockedSoulResonanceList and the selected-slot
 * icons from the manager's SoulResonanceList. Each SelectEvent refreshes both while the panel is
 * open. The finish button closes the panel and confirms with true, while ClosePanel closes it and
 * confirms with false.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(OpenClosePanel))]
public class SoulResonanceSelectPanel : MonoBehaviour
{
    public UIWrapContent soulResonanceSkillContent;
    public UIScrollView uIScrollView;
    public List<SoulResonanceIco> selectedSoulResonanceSkillList;
    public UIButton finishSelectBtn;

    private OpenClosePanel _openClose;
    private List<SoulResonanceSelectItem> _soulResonanceSelectItemList = new List<SoulResonanceSelectItem>();

    void Awake()
    {
        if (soulResonanceSkillContent == null || uIScrollView == null || finishSelectBtn == null)
        {
            if (Global.DEBUG) Debug.LogWarning("SoulResonanceSelectPanel bind error");
            return;
        }

        soulResonanceSkillContent.onInitializeItem += OnInitializeItem;
        soulResonanceSkillContent.OnInitItemList += OnInitItemList;
        soulResonanceSkillContent.OnAddItemEvent += OnAddItem;

        EventDelegate.Add(finishSelectBtn.onClick, new EventDelegate.Callback(OnClickFinishSelectBtn));

        _openClose = GetComponent<OpenClosePanel>();
        _openClose.OnOpenStartEvent += OnPanelOpenStart;

        GameManager gamemMgr = Singleton<GameManager>.Instance;
        gamemMgr.SelectSoulResonanceMgr.SelectEvent += OnSoulResonanceSelect;
    }

    void OnDestroy()
    {
        if (soulResonanceSkillContent != null)
        {
            soulResonanceSkillContent.onInitializeItem -= OnInitializeItem;
            soulResonanceSkillContent.OnInitItemList -= OnInitItemList;
            soulResonanceSkillContent.OnAddItemEvent -= OnAddItem;
        }

        GameManager gamemMgr = Singleton<GameManager>.Instance;
        if(gamemMgr != null)
        {
            gamemMgr.SelectSoulResonanceMgr.SelectEvent -= OnSoulResonanceSelect;
        }
    }

    void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        if (_openClose.IsOpened)
        {
            SoulResonanceMgr mgr = Singleton<GameManager>.Instance.SoulResonanceMgr;
            // Rows map to UnlockedSoulResonanceList by realIndex, so the wrap content's MaxIndex
            // must track that list's count, as UpdateSoulResonanace sets it.
            _soulResonanceSelectItemList[wrapIndex].UpdateSoulResonanceItem(mgr.UnlockedSoulResonanceList[realIndex]);
        }
    }

    void OnInitItemList()
    {
        // Cleared first so the cached rows match ItemList and wrapIndex lookups stay aligned.
        _soulResonanceSelectItemList.Clear();
        List<Transform> itemList = soulResonanceSkillContent.ItemList;
        for (int i = 0; i < itemList.Count; ++i)
        {
            Transform item = itemList[i];
            SoulResonanceSelectItem ic = item.GetComponent<SoulResonanceSelectItem>();
            _soulResonanceSelectItemList.Add(ic);
        }
    }

    void OnAddItem(Transform item)
    {
        SoulResonanceSelectItem ic = item.GetComponent<SoulResonanceSelectItem>();
        _soulResonanceSelectItemList.Add(ic);
    }


    void OnPanelOpenStart(object param)
    {
        // The parameter is cast with as, so anything other than a List<int> reaches Init as null.
        Singleton<GameManager>.Instance.SelectSoulResonanceMgr.Init(param as List<int>);
        UpdateSoulResonanace();
        UpdateSelelctedSoulResonance();
        uIScrollView.ResetPosition();
    }

    void UpdateSoulResonanace()
    {
        int unlockedSoulResonanceCount = Singleton<GameManager>.Instance.SoulResonanceMgr.UnlockedSoulResonanceList.Count;
        // With 8 unlocked resonances, MaxIndex should be 7. If it already is, the rows are
        // force-refreshed; otherwise the new MaxIndex is assigned.
        if (soulResonanceSkillContent.MaxIndex == unlockedSoulResonanceCount - 1)
        {
            soulResonanceSkillContent.ForceUpdateItemList();
        }
        else
        {
            soulResonanceSkillContent.MaxIndex = unlockedSoulResonanceCount - 1;
        }
    }

    void UpdateSelelctedSoulResonance()
    {
        var gameMgr = Singleton<GameManager>.Instance;
        SelectSoulResonanceMgr mgr = gameMgr.SelectSoulResonanceMgr;
        List<int> soulResonanceList = mgr.SoulResonanceList;
        for (int i = 0; i < selectedSoulResonanceSkillList.Count; ++i)
        {
            // Slots past the end of the working selection are reset to empty; with an empty
            // selection, every slot is reset.
            if (i > soulResonanceList.Count - 1)
            {
                selectedSoulResonanceSkillList[i].ResetEmptySkill();
            }
            else
            {
                selectedSoulResonanceSkillList[i].UpdateSoulResonance(gameMgr.SoulResonanceMgr.GetSoulResonance(soulResonanceList[i]));
            }
        }
    }

    void OnSoulResonanceSelect()
    {
        // Selection changes while the panel is closed are ignored; the next open rebuilds
        // everything.
        if (!_openClose.IsOpened) return;
        UpdateSoulResonanace();
        UpdateSelelctedSoulResonance();
    }

    void OnClickFinishSelectBtn()
    {
        // In both closing paths, Close runs before the confirmation is sent.
        _openClose.Close();
        ConfirmSelect(true);
    }

    public void ClosePanel()
    {
        // Closing without the finish button sends false, which SoulResonanceSelectUtility's
        // confirm handler treats as a cancel.
        _openClose.Close();
        ConfirmSelect(false);
    }

    void ConfirmSelect(bool isComfirm)
    {
        Singleton<GameManager>.Instance.SelectSoulResonanceMgr.ConfirmSelect(isComfirm);
    }
}
