/*
 * Lets the player step through Puyuan shop levels from 2 upward and see each level's title,
 * upgrade text and newly added commodities. The item views form a pool that starts with the
 * template and grows by cloning it. Views not needed for a level are hidden, not destroyed. Each
 * view is named after its pool index, so the grid's custom sort keeps pool order. The previous and
 * next buttons show only where a neighbouring level exists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 蒲公英商店预览面板
/// </summary>
public class PuyuanShopPreviewPanel : MonoBehaviour
{
    /// <summary>
    /// The lowest level that can be previewed; lower shop levels are raised to it.
    /// </summary>
    private const int MIN_LEVEL = 2;

    public UILabel titleLabel;
    public UILabel descLabel;   //蒲商店描述信息
    public ShopItemSimpleInfo templateShopItemInfo; //物品信息预设体
    public UIGridSpec uiGrid;
    public UIScrollView uiScrollView;
    public UIButton nextBtn;    //显示菜单下一级按钮
    public UIButton previewBtn; //显示菜单上一级按钮

    private int _curShopLevel;   //当前预览的商店等级

    /// <summary>
    /// Index 0 is the template itself, so the pool is never empty once Awake completes.
    /// </summary>
    private List<ShopItemSimpleInfo> _shopItemList = new List<ShopItemSimpleInfo>();
    private OpenClosePanel _openClose;

    private void Awake()
    {
        //检测组件绑定
        if (titleLabel == null || descLabel == null || templateShopItemInfo == null || uiGrid == null
            || nextBtn == null || previewBtn == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("shopItemPreviewPanel bind error");
            }
            return;
        }

        _shopItemList.Add(templateShopItemInfo);
        uiGrid.sorting = UIGridSpec.Sorting.Custom;
        uiGrid.onCustomSort = SortItem;

        _openClose = GetComponent<OpenClosePanel>();
        _openClose.OnOpenStartEvent += OnOpenStart;
        //绑定按钮
        EventDelegate.Add(nextBtn.onClick, PreviewNextLevel);
        EventDelegate.Add(previewBtn.onClick, PreviewPreLevel);
    }

    private void OnOpenStart(object param)
    {
        ShopMgr shopMgr = Singleton<GameManager>.Instance.Shop;
        ShopInfo shopInfo = shopMgr.GetShopInfo(ShopType.PuyuanShop);
        // A missing shop info counts as level 1, and both cases preview level 2.
        int level = shopInfo != null ? shopInfo.Level : 1;
        if (level < MIN_LEVEL)
        {
            level = MIN_LEVEL;
        }

        UpdateShopPreviewItem(level);
    }

    //更新商店物品预览信息
    private void UpdateShopPreviewItem(int level)
    {
        _curShopLevel = level;
        StoreLevelConfig storeLevelConfig = Singleton<ConfigManager>.Instance.StoreLevelConfig.GetConfigById(level);
        titleLabel.text = LanUtil.GetLanStr(storeLevelConfig.LevelDesc);
        descLabel.text = LanUtil.GetLanStr(storeLevelConfig.UpgradeDesc);

        int[] itemIdList = storeLevelConfig.NewCommodityID;
        // The pool only grows. For a level with 5 commodities and 3 views, 2 clones are made and
        // kept for later levels.
        if (itemIdList.Length > _shopItemList.Count)    //增加物品信息面板
        {
            Transform itemTransform = templateShopItemInfo.transform;
            int addCount = itemIdList.Length - _shopItemList.Count;
            for (int i = 0; i < addCount; i++)
            {
                ShopItemSimpleInfo itemInfo = Instantiate(templateShopItemInfo, itemTransform.position, itemTransform.rotation) as ShopItemSimpleInfo;
                Transform itemInfoTransform = itemInfo.transform;
                // Clones take the template's parent and scale so the grid arranges them beside it.
                itemInfoTransform.parent = itemTransform.parent;
                itemInfoTransform.localScale = itemTransform.localScale;
                _shopItemList.Add(itemInfo);
            }
        }

        //更新物品信息
        for (int i = 0; i < _shopItemList.Count; i++)
        {
            ShopItemSimpleInfo itemInfo = _shopItemList[i];
            //没有该物品信息则隐藏自身
            if (i > itemIdList.Length - 1)
            {
                itemInfo.gameObject.SetActive(false);
            }
            else
            {
                itemInfo.gameObject.SetActive(true);
                itemInfo.UpdateShopItemInfo(itemIdList[i]);
            }

            // SortItem parses this name, so it has to stay a plain integer.
            itemInfo.name = i.ToString();
        }

        //重新排列物品面板
        uiGrid.Reposition();
        uiScrollView.ResetPosition();

        //更新按钮
        UpdateSlideButton();
    }

    private void UpdateSlideButton()
    {
        previewBtn.gameObject.SetActive(_curShopLevel > MIN_LEVEL);
        StoreLevelConfig nextStoreConfig = Singleton<ConfigManager>.Instance.StoreLevelConfig.FindConfigById(_curShopLevel + 1);
        nextBtn.gameObject.SetActive(nextStoreConfig != null);
    }

    private static int SortItem(Transform left, Transform right)
    {
        // Names are compared as integers, so 10 sorts after 9, where string order would put it
        // right after 1.
        int leftId = Convert.ToInt32(left.name);
        int rightId = Convert.ToInt32(right.name);
        return leftId.CompareTo(rightId);
    }

    //预览下一级的商店
    public void PreviewNextLevel()
    {
        // Stepping forward stops when there is no config for the next level.
        StoreLevelConfig nextStoreConfig = Singleton<ConfigManager>.Instance.StoreLevelConfig.FindConfigById(_curShopLevel + 1);
        if (nextStoreConfig != null)
        {
            UpdateShopPreviewItem(_curShopLevel + 1);
        }
    }

    //预览上一级的商店
    public void PreviewPreLevel()
    {
        // Stepping back stops at MIN_LEVEL, matching the hidden previous button.
        if (_curShopLevel == MIN_LEVEL)
            return;


        UpdateShopPreviewItem(_curShopLevel - 1);
    }

    public void OnClose()
    {
        _openClose.ClosePanel();
    }
}
