/*
 * Lists the crush exchange offers from the crush manager in a recycling scroll view of
 * CrushScoreSubItem rows. The wrap content's callbacks keep _crushScoreItemList matching its
 * pooled rows, and OnInitializeItem binds each row to the offer at its real index. FlushRankList
 * resizes or rebinds the list. It runs on each open start and whenever the manager raises its
 * exchange-list event, but only while the panel is opened.
 */
using UnityEngine;
using System.Collections.Generic;

public class CrushScoreItem : MonoBehaviour
{
    public UIWrapContent content;
    public UIButton backBtn;

    private List<string> _rankNameList;
    private OpenClosePanel _openClose;

    private List<CrushScoreSubItem> _crushScoreItemList = new List<CrushScoreSubItem>();

    #region Unity_Function
    void Awake()
    {
        _openClose = GetComponent<OpenClosePanel>();
        if (_openClose == null || content == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("CrushScoreItem must bind openClosePanel script!");
            }
            // Without the OpenClosePanel or wrap content, no callbacks are hooked up and the panel
            // stays inert.
            return;
        }

        content.onInitializeItem += OnInitializeItem;
        content.OnInitItemList += OnInitItemList;
        content.OnAddItemEvent += OnAddItem;

        EventDelegate.Add(backBtn.onClick, OnClickBack);
        _openClose.OnOpenStartEvent += OnOpenStart;

        CrushMgr mgr = Singleton<GameManager>.Instance.CrushMgr;
        if (mgr != null)
        {
            mgr.OnResPopExchangeInfoListEvent += FlushRankList;
        }
    }

    private void OnOpenStart(object arg1)
    {
        FlushRankList();
    }

    void OnDestroy()
    {
        content.onInitializeItem -= OnInitializeItem;
        content.OnInitItemList -= OnInitItemList;
        content.OnAddItemEvent -= OnAddItem;
        _openClose.OnOpenStartEvent -= OnOpenStart;

        CrushMgr mgr = Singleton<GameManager>.Instance.CrushMgr;
        if (mgr != null)
        {
            mgr.OnResPopExchangeInfoListEvent -= FlushRankList;
        }
    }
    #endregion

    #region D

    /// <summary>
    /// Skips binding when the manager holds no offers. Otherwise realIndex selects the offer and
    /// wrapIndex the pooled row.
    /// </summary>
    void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        List<PopExchangeInfo> infoList = Singleton<GameManager>.Instance.CrushMgr.ExchangeInfoList;
        if (infoList.Count == 0)
            return;

        _crushScoreItemList[wrapIndex].SetValue(infoList[realIndex]);
    }

    void OnInitItemList()
    {
        _crushScoreItemList.Clear();
        List<Transform> listItem = content.ItemList;
        for (int i = 0; i < listItem.Count; i++)
        {
            Transform ti = listItem[i];
            CrushScoreSubItem item = ti.GetComponent<CrushScoreSubItem>();
            _crushScoreItemList.Add(item);
        }
    }

    void OnAddItem(Transform item)
    {
        CrushScoreSubItem crushItem = item.GetComponent<CrushScoreSubItem>();
        _crushScoreItemList.Add(crushItem);
    }
    #endregion

    #region E
    /// <summary>
    /// An unchanged size forces a rebind, so changed counts or prices show. Otherwise MaxIndex is
    /// set to count minus one, so 6 offers give 5 and none give -1.
    /// </summary>
    public void FlushRankList()
    {
        if (!_openClose.IsOpened)
            return;
        List<PopExchangeInfo> infoList = Singleton<GameManager>.Instance.CrushMgr.ExchangeInfoList;
        if (content.MaxIndex == infoList.Count - 1)
        {
            content.ForceUpdateItemList();
        }
        else
        {
            content.MaxIndex = infoList.Count - 1;
        }
    }
    #endregion

    #region Private_Function
    void OnClickBack()
    {
        _openClose.Close(false);
    }
    #endregion
}
