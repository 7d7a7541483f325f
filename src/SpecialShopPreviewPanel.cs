/*
 * Builds the special shop preview list once in Awake. It clones the hidden template for each goods
 * id in setting row 1, names each clone by its index for numeric sorting, and fills it through
 * UpdateShopItemInfo. Each open reactivates the rows, repositions the grid and resets the scroll
 * view.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class SpecialShopPreviewPanel : MonoBehaviour
{
    public ShopItemSimpleInfo templateShopItemInfo;
    public UIGridSpec uIGrid;
    public UIScrollView uIScrollView;

    private List<ShopItemSimpleInfo> _previewItemList;
    private OpenClosePanel _openClosePanel;

    void Awake()
    {
        if (templateShopItemInfo == null || uIGrid == null || uIScrollView == null)
        {
            if (Global.DEBUG)
                Debug.LogWarning("SpecialShopPreviewPanel bind error");
            return;
        }

        // The grid orders rows through SortItem by their numeric names.
        uIGrid.sorting = UIGridSpec.Sorting.Custom;
        uIGrid.onCustomSort = SortItem;
        templateShopItemInfo.gameObject.SetActive(false);

        _previewItemList = new List<ShopItemSimpleInfo>();

        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelOpenStart;

        // The rows are built only here, so later config changes are not reflected while the panel
        // exists.
        InitPreviewItem();
    }


    void OnPanelOpenStart(object param)
    {
        for (int i = 0; i < _previewItemList.Count; i++)
        {
            ShopItemSimpleInfo shopItemSimpleInfo = _previewItemList[i];
            shopItemSimpleInfo.gameObject.SetActive(true);
        }

        uIGrid.Reposition();
        // The scroll is reset after the grid repositions, so it starts at the top with the new
        // layout.
        uIScrollView.ResetPosition();
    }

    //初始化预览界面
    void InitPreviewItem()
    {
        SpecialStoreSetting specialStoreConfig = ConfigManager.Instance.SpecialStoreSetting.GetConfigById(1);
        int[] shopItemIds = specialStoreConfig.GoodsPreview;
        Transform templeteTrans = templateShopItemInfo.transform;
        Transform templeteParent = uIGrid.transform;
        for (int i = 0; i < shopItemIds.Length; i++)
        {
            var shopPriviewItem = GameObject.Instantiate(templateShopItemInfo,
                templeteTrans.position, templeteTrans.rotation) as ShopItemSimpleInfo;
            Transform shopItemTrans = shopPriviewItem.transform;
            shopItemTrans.parent = templeteParent;
            shopItemTrans.localScale = Vector3.one;
            shopItemTrans.localScale = templeteTrans.localScale;

            _previewItemList.Add(shopPriviewItem);
        }


        //更新数据
        for (int i = 0; i < _previewItemList.Count; i++)
        {
            ShopItemSimpleInfo templateInfo = _previewItemList[i];
            templateInfo.gameObject.SetActive(true);
            templateInfo.name = i.ToString();
            // Index i pairs each row with its goods id. Both come from the same array in this
            // call, so the lengths always match.
            templateInfo.UpdateShopItemInfo(shopItemIds[i]);
        }
    }

    //排序
    static int SortItem(Transform a, Transform b)
    {
        // Parses the index names so that row 10 follows row 9 rather than row 1.
        int nameA = Convert.ToInt32(a.name);
        int nameB = Convert.ToInt32(b.name);
        return nameA.CompareTo(nameB);
    }
}
