/*
 * Displays one exchange offer with its exchanged-times counter, price and reward icons, and
 * requests the exchange when its button is pressed. Icons are pooled. The template icon is the
 * first pool entry, extra clones are made beside it on demand, and surplus ones are hidden rather
 * than destroyed. The offer id kept by SetValue is what the button sends to the crush manager.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CrushScoreSubItem : MonoBehaviour
{
    public UIButton exchange;
    public UILabel exchangeNum;
    public UILabel price;
    public UIGrid grid;
    public ItemIconInfo _templateIcon;

    private int _commodityId;

    private List<ItemIconInfo> _itemList = new List<ItemIconInfo>();

    #region Unity_Function

    void Awake()
    {
        if (exchange == null || exchangeNum == null || _templateIcon == null || _itemList == null
            || grid == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("CrushScoreSubItem component not bind!");
            }
        }

        EventDelegate.Add(exchange.onClick, OnExchangeBtn);
        // The template itself becomes icon slot zero, so the first reward reuses it instead of a
        // clone.
        _itemList.Add(_templateIcon);
    }
    #endregion

    #region D
    /// <summary>
    /// With three rewards and a pool of one, two clones are made under the template's parent with
    /// its scale. A later offer with one reward hides slots one and two. The grid is repositioned
    /// last because visibility changed.
    /// </summary>
    public void SetValue(PopExchangeInfo info)
    {
        _commodityId = info.Id;

        // Shows exchanged times over the limit, for example 2/5.
        exchangeNum.text = info.ExchangedTimes + "/" + info.Conut;
        price.text = info.Price.ToString();

        List<ItemInfo> infolist = info.GetItemList();
        ItemIconInfo itemIcon = null;

        int i = 0;
        for (; i < infolist.Count; i++)
        {
            ItemInfo tem = infolist[i];

            if (i < _itemList.Count)
            {
                itemIcon = _itemList[i];
            }
            else
            {
                Transform tf = _templateIcon.transform;
                itemIcon = Instantiate(_templateIcon, tf.position, tf.rotation) as ItemIconInfo;
                itemIcon.transform.parent = tf.parent;
                itemIcon.transform.localScale = tf.localScale;
                _itemList.Add(itemIcon);
            }

            itemIcon.SetItem(tem.ItemId, tem.ItemCount);
            itemIcon.gameObject.SetActive(true);
        }

        for (; i < _itemList.Count; i++)
        {
            _itemList[i].gameObject.SetActive(false);
        }

        grid.Reposition();
    }
    #endregion

    #region Event_Function
    /// <summary>
    /// Tips are shown only when OnReqPopExchange returns a failure result directly. OK shows
    /// nothing here.
    /// </summary>
    void OnExchangeBtn()
    {
        CrushMgr mgr = Singleton<GameManager>.Instance.CrushMgr;
        CrushMgr.ExChangeResult result = mgr.OnReqPopExchange(_commodityId);
        if (result != CrushMgr.ExChangeResult.OK)
        {
            AlertExChangeTips(result);
        }
    }
    #endregion

    #region OtherFunction
    /// <summary>
    /// Uses the same result-to-tip mapping as CrushPanel.OnPopExchangeResult. Unlisted results show
    /// nothing.
    /// </summary>
    void AlertExChangeTips(CrushMgr.ExChangeResult result)
    {
        if (result == CrushMgr.ExChangeResult.SourceLess)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(104002));
        }
        else if (result == CrushMgr.ExChangeResult.CountMax)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(2307));
        }
        else if (result == CrushMgr.ExChangeResult.SourceLessAndMaxLess)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(101110));
        }
        else if (result == CrushMgr.ExChangeResult.IdError)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(2202));
        }    
    }
    #endregion
}
