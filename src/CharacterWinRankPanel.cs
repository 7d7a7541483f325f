/*
 * Drives the scrolling character win-rate ranking list. It follows the same recycled-row pattern:
 * _rankItemList mirrors the UIWrapContent items so that a wrapIndex reaches the row component.
 * Each visible row is filled from CharacterWinList at realIndex, and the entry at index i is
 * displayed as rank i+1. Opening the panel and win-rank update events both run UpdateRankInfo,
 * which switches between the content and empty-state objects, resizes or refreshes the rows, and
 * sets the comment text. Updates that arrive while the panel is closed are ignored until the next
 * open.
 */
using UnityEngine;
using System.Collections.Generic;
using StringBuilder = System.Text.StringBuilder;

[RequireComponent(typeof(OpenClosePanel))]
public class CharacterWinRankPanel : MonoBehaviour
{
    public GameObject hasContentObj;
    public GameObject noContentObj;
    /// <summary>
    /// Unlike the other fields, this label is not in the Awake check. Its text is set once in Awake
    /// and is not changed on updates.
    /// </summary>
    public UILabel noContentNoticeLab;
    public UIWrapContent rankContent;
    public UIScrollView scrollView;
    public UILabel commentLab;

    private OpenClosePanel _openClose;
    private List<CharacterWinRankItem> _rankItemList;

    void Awake()
    {
        if (hasContentObj == null 
            || noContentObj == null
            || rankContent == null
            || scrollView == null
            || commentLab == null)
        {
            if (Global.DEBUG)
                Debug.LogWarning("CharacterWinRankPanel bind error");
            // On a missing binding Awake returns before it creates the list or subscribes, so none
            // of the handlers below are wired.
            return;
        }

        _rankItemList = new List<CharacterWinRankItem>();

        // RequireComponent guarantees that this OpenClosePanel lookup finds a component.
        _openClose = GetComponent<OpenClosePanel>();
        _openClose.OnOpenStartEvent += OnOpenStart;

        rankContent.onInitializeItem += OnInitializeItem;
        rankContent.OnInitItemList += OnInitItemList;
        rankContent.OnAddItemEvent += OnAddItem;

        GameManager dataMgr = Singleton<GameManager>.Instance;
        dataMgr.CharacterRankMgr.OnCharacterWinRankUpdateEvent += OnCharacterWinRankUpdate;
        noContentNoticeLab.text = LanUtil.GetLanStr(6920);
        
    }

    void OnDestroy()
    {
        GameManager dataMgr = Singleton<GameManager>.Instance;
        if (dataMgr != null)
        {
            dataMgr.CharacterRankMgr.OnCharacterWinRankUpdateEvent -= OnCharacterWinRankUpdate;
        }

        if (rankContent != null)
        {
            rankContent.onInitializeItem -= OnInitializeItem;
            rankContent.OnInitItemList -= OnInitItemList;
            rankContent.OnAddItemEvent -= OnAddItem;
        }
    }

    void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        // Rows are skipped while the panel is closed; OnOpenStart repopulates them when it opens.
        if (!_openClose.IsOpened)
            return;

        CharacterRankMgr mgr = Singleton<GameManager>.Instance.CharacterRankMgr;
        // realIndex is 0-based, so the first entry of CharacterWinList is shown as rank 1.
        _rankItemList[wrapIndex].UpdateRankInfo(realIndex + 1, mgr.CharacterWinList[realIndex]);
    }

    void OnInitItemList()
    {
        // The list is rebuilt in the wrap content's item order so that wrapIndex keeps addressing
        // the right row.
        _rankItemList.Clear();

        List<Transform> itemList = rankContent.ItemList;
        for (int i = 0; i < itemList.Count; ++i)
        {
            Transform item = itemList[i];
            CharacterWinRankItem powerRankItem = item.GetComponent<CharacterWinRankItem>();
            _rankItemList.Add(powerRankItem);
        }
    }

    void OnAddItem(Transform item)
    {
        CharacterWinRankItem powerRankItem = item.GetComponent<CharacterWinRankItem>();
        _rankItemList.Add(powerRankItem);
    }

    void OnOpenStart(object param)
    {
        UpdateRankInfo();
        // The scroll view is reset after the data refresh so that it starts at its first position.
        scrollView.ResetPosition();
    }

    void OnCharacterWinRankUpdate()
    {
        if (!_openClose.IsOpened)
            return;

        UpdateRankInfo();
    }

    void UpdateRankInfo()
    {
        CharacterRankMgr mgr = Singleton<GameManager>.Instance.CharacterRankMgr;

        int count = mgr.CharacterWinList.Count;
        // An empty list hides the rows and shows the no-content object. MaxIndex is left untouched
        // in that case.
        if (count == 0)
        {
            hasContentObj.gameObject.SetActive(false);
            noContentObj.gameObject.SetActive(true);
        }
        else 
        {
            hasContentObj.gameObject.SetActive(true);
            noContentObj.gameObject.SetActive(false);

            // An unchanged count only redraws the visible rows; a new count resizes the list. For
            // example, 20 entries give MaxIndex 19.
            if (rankContent.MaxIndex == count - 1)
            {
                rankContent.ForceUpdateItemList();
            }
            else
            {
                rankContent.MaxIndex = count - 1;
            }
        }

        // The comment is refreshed in both branches, so it appears even when the list is empty.
        commentLab.text = mgr.CharacterWinComment;
    }
}
