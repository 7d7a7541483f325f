/*
 * Renders one item icon: its sprite, a frame picked by item type and rank, an optional owned or
 * owned-over-needed count, and a validity marker, and opens the matching tips panel on request.
 * Every SetItem overload, SetItemEx and UpdateItem funnel into the full SetItem. That method
 * stores the id, counts, validity and a copy of the reward list, which OnShowTips later hands to
 * the static ShowTipsPanel. Awake must run first, because it caches the UIButton components whose
 * normalSprite is set instead of the sprite when present.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class ItemIconInfo : MonoBehaviour
{
    public ItemIconType type;
    public ItemTipsType tipsType = ItemTipsType.DetailTips;
    public UISprite imgIcon;
    public UISprite imgBorder;
    public UISprite typeIcon;
    public UILabel labCount;
    public GameObject validityRoot;

    public bool hasSellBtn = false;

    private UIButton _imgIconBtn;
    private UIButton _imgBorderBtn;

    private int _itemId;
    private int _itemCount;
    private int _needCount;
    private int _validity;
    /// <summary>
    /// Category of the id passed to SetItem; any category other than Item is translated to an item
    /// id through the icon config.
    /// </summary>
    private IconSystemId _iconSystemId = IconSystemId.Item;
    private GameObject _cacheGo;

    /// <summary>
    /// Owned copy of the reward list, refilled on every SetItem, so a caller that later changes its
    /// own list does not alter what the tips show.
    /// </summary>
    private List<RewardItem> _rewardItemList = new List<RewardItem>();

    public int ItemId
    {
        get { return _itemId; }
    }

    public int ItemCount
    {
        get { return _itemCount; }
    }

    public ItemIconType Type
    {
        get
        {
            return type;
        }
        set
        {
            // Falls back to Simple when no count label is bound, so a counted type never refers to
            // a missing label. The label is visible for every non-Simple type.
            if (value != ItemIconType.Simple && labCount == null)
            {
                value = ItemIconType.Simple;
                if (Global.DEBUG) Debug.LogWarning("ItemIconInfo labCount not bind!");
            }
            type = value;
            if (labCount != null)
                labCount.gameObject.SetActive(type != ItemIconType.Simple);
        }
    }

    public ItemTipsType TipsType
    {
        get { return tipsType; }
        set { tipsType = value; }
    }

    public int Validity
    {
        get
        {
            return _validity;
        }
    }

    public ItemIconType IconType
    {
        get
        {
            return type;
        }
        // Unlike Type, this setter keeps the given value even without a label, and shows the label
        // only for HasNum. Awake applies the serialized type through it.
        set
        {
            type = value;
            if (labCount != null)
            {
                if (type == ItemIconType.HasNum) labCount.gameObject.SetActive(true);
                else labCount.gameObject.SetActive(false);
            }
        }
    }

    void Awake()
    {
        _cacheGo = gameObject;
        if (imgIcon == null)
        {
            if (Global.DEBUG) Debug.LogWarning("(ItemIconInfo)Bind Error: bind objects can not be null.");
            return;
        }

        if (type != ItemIconType.Simple && labCount == null && Global.DEBUG)
        {
            Debug.LogWarning("ItemIconInfo bind error");
        }

        IconType = type;
        _imgIconBtn = imgIcon.GetComponent<UIButton>();
        _imgBorderBtn = imgBorder.GetComponent<UIButton>();
    }

    public void SetItem(int itemId, int itemCount, List<RewardItem> rewardList = null, int validity = 0)
    {
        SetItem(IconSystemId.Item, itemId, itemCount, 0, rewardList, validity);
    }

    public void SetItem(int itemId, int itemCount, int needCount, List<RewardItem> rewardList = null, int validity = 0)
    {
        SetItem(IconSystemId.Item, itemId, itemCount, needCount, rewardList, validity);
    }

    public void SetItem(int itemId, List<RewardItem> rewardList = null, int validity = 0)
    {
        SetItem(IconSystemId.Item, itemId, 0, 0, rewardList, validity);
    }

    /// <summary>
    /// Sets the icon with count and need count
    /// </summary>
    /// <param name="typeId">Type identifier.</param>
    /// <param name="itemId">Item identifier.</param>
    /// <param name="itemCount">Item count.</param>
    /// <param name="needCount">Need count.</param>
    /// <param name="rewardList">Reward list. Only for showing when using SimpleRewardListTips tips.</param>
    /// <param name="validity">Validity. unit is second. 0:no validity</param>
    public void SetItem
        (IconSystemId typeId,
         int itemId,
         int itemCount = 0,
         int needCount = 0,
         List<RewardItem> rewardList = null,
         int validity = 0)
    {
        // The list is emptied on every call, so a null rewardList leaves no rewards from an
        // earlier item.
        if (_rewardItemList.Count != 0)
        {
            _rewardItemList.Clear();
        }
        if (rewardList != null)
        {
            _rewardItemList.AddRange(rewardList);
        }
        _itemCount = itemCount;
        _iconSystemId = typeId;
        _needCount = needCount;
        _validity = validity;

        // For other categories, itemId is a category-specific id that the icon config maps to the
        // item id used below.
        if (_iconSystemId == IconSystemId.Item) _itemId = itemId;
        else _itemId = Singleton<ConfigManager>.Instance.IconConfig.GetIconId(_iconSystemId, itemId);
        ItemConfig item = Singleton<ConfigManager>.Instance.Item.GetConfigById(_itemId);
        // The fields above are already updated when the config is missing, so ItemId and the
        // counts change while the visuals keep showing the previous item.
        if (item == null) return;

        //Item icon
        ResourceConfig resConfig = null;
        ResourceConfig.Resource iconRes = ResourceConfig.GetResource(ResourceConfig.ResourceType.Item, _itemId, out resConfig);
        if (iconRes != null)
        {
            imgIcon.atlas = resConfig.IconAtlas;
            // When the sprite carries a UIButton, the button's normalSprite is set so that its
            // state changes keep showing this icon.
            if (_imgIconBtn != null)
            {
                _imgIconBtn.normalSprite = iconRes.iconSprite;
            }
            else
            {
                imgIcon.spriteName = iconRes.iconSprite;
            }
        }

        //Border
        if (imgBorder != null)
        {
            int itemType = item.ItemType;
            // The frame resource type comes from the global setting with id 1, keyed by item type;
            // the frame inside it is looked up by item rank.
            GlobalSetting conf = Singleton<ConfigManager>.Instance.GlobalSetting.GetConfigById(1);
            ResourceConfig.ResourceType bgResType = (ResourceConfig.ResourceType)conf.GetItemFrameResourceType(itemType);
            ResourceConfig borderConfig = null;
            ResourceConfig.Resource borderRes = ResourceConfig.GetResource(bgResType, item.ItemRank, out borderConfig);
            if (borderRes != null)
            {
                imgBorder.atlas = borderConfig.IconAtlas;
                if (_imgBorderBtn != null)
                {
                    _imgBorderBtn.normalSprite = borderRes.iconSprite;
                }
                else
                {
                    imgBorder.spriteName = borderRes.iconSprite;
                }
            }
        }

        //Type icon
        if (typeIcon != null) typeIcon.gameObject.SetActive(false);

        //Count
        if (type != ItemIconType.Simple && labCount != null)
        {
            // Shared builder, cleared before use, so its content is only valid until ToString is
            // called here.
            StringBuilder stringBuilder = Global.defaultStringBuilder;
            stringBuilder.Clear();
            stringBuilder.AppendNumber(_itemCount);
            // With a need count the label reads owned/needed: 3 and 5 give 3/5 in the locked
            // color, while 5 and 5 give 5/5 in the unlocked color.
            if (_needCount > 0)
            {
                stringBuilder.Append("/").AppendNumber(_needCount);
                if (_itemCount >= _needCount) labCount.color = Global.UNLOCKED_COLOR;
                else labCount.color = Global.LOCKED_COLOR;
                labCount.text = stringBuilder.ToString();
            }
            else
            {
                string numStr = stringBuilder.ToString();
                // Without a need count, the number is wrapped in language string 2004 and colored
                // locked when it is zero or negative.
                if (_itemCount > 0 ) labCount.color = Global.UNLOCKED_COLOR;
                else labCount.color = Global.LOCKED_COLOR;
                labCount.text = string.Format(LanUtil.GetLanStr(2004), numStr);
            }
        }

        //Validity
        if (validityRoot != null)
        {
            // Validity is in seconds; 0 hides the marker.
            validityRoot.SetActive(_validity > 0);
        }
    }

    public void SetItemEx(int itemId)
    {
        SetItemEx(itemId, 0, 0);
    }

    /// <summary>
    /// Sets the item ex.
    /// 道具列表中的道具使用该接口初始化.
    /// </summary>
    /// <param name="itemId">Item identifier.</param>
    /// <param name="needCount">Need count.</param>
    /// <param name="validity">Validity.</param>
    public void SetItemEx(int itemId, int needCount, int validity = 0)
    {
        // The owned count comes from ItemUtil, which also covers ids below the item id range.
        int itemCount = ItemUtil.GetItemCount(itemId);
        SetItem(IconSystemId.Item, itemId, itemCount, needCount);
    }

    public void SetDesaturate(bool isDesaturate)
    {
        // Null restores the default material.
        imgIcon.CustomMaterial = isDesaturate ? Singleton<UIManager>.Instance.DesaturateMaterial : null;
    }

    public void OnShowTips()
    {
        List<RewardItem> _rewardList = null;
        ItemTipsType showTipsType = tipsType;
        // The reward list goes only with SimpleRewardListTips. An empty list downgrades the
        // request to SimpleTips, because ShowTipsPanel opens nothing for the reward panel when
        // there are no rewards.
        if (tipsType == ItemTipsType.SimpleRewardListTips)
        {
            _rewardList = _rewardItemList;
        }
        if (tipsType == ItemTipsType.SimpleRewardListTips && _rewardItemList.Count == 0)
        {
            showTipsType = ItemTipsType.SimpleTips;
        }
        ShowTipsPanel(showTipsType, _itemId, _validity, _rewardList);
    }

    public void UpdateItem()
    {
        // Re-reads the owned count from ItemMgr only, using 0 when the item is not held. The
        // reward list ends up cleared because null is passed.
        ItemInfo info = Singleton<GameManager>.Instance.ItemMgr.GetItemInfo(_itemId);
        int count = info != null ? info.ItemCount : 0;
        SetItem(_iconSystemId, _itemId, count, _needCount, null, _validity);
    }

    public void SetActive(bool v)
    {
        // Works even before Awake has cached the GameObject.
        if (_cacheGo == null) _cacheGo = gameObject;
        _cacheGo.SetActive(v);
    }

    // static method
    public static void ShowTipsPanel(ItemTipsType tipsType, int itemId, int validity = 0, List<RewardItem> itemList = null)
    {
        PanelType pType = PanelType.None;
        // Maps each tips type to its panel. Unknown types give PanelType.None, which is still
        // passed to OpenPanel.
        switch (tipsType)
        {
            case ItemTipsType.SimpleTips:
                pType = PanelType.SimpleItemTipsPanel;
                break;
            case ItemTipsType.DetailTips:
                pType = PanelType.ItemTipPanel;
                break;
            case ItemTipsType.SpecialTips:
                pType = PanelType.SpecialItemTipsPanel;
                break;
            case ItemTipsType.GirlItemTips:
                pType = PanelType.GirlItemTipPanel;
                break;
            case ItemTipsType.BagItemTips:
                pType = PanelType.BagItemTipsPanel;
                break;
            case ItemTipsType.SimpleRewardListTips:
                pType = PanelType.TotalRewardTipsPanel;
                break;
            default:
                pType = PanelType.None;
                break;
        }
        UIManager uiMgr = Singleton<UIManager>.Instance;
        // The reward panel opens without a parameter and is then filled through Init. Every other
        // panel receives the item id and validity as its open parameter.
        if (pType == PanelType.TotalRewardTipsPanel)
        {
            if (itemList == null || itemList.Count == 0)
            {
                if (Global.DEBUG) Debug.LogWarning(string.Format("Attach rewardList can't be null or empty when tipsType is SimpleRewardListTips"));
            }
            else if (uiMgr.OpenPanel(PanelType.TotalRewardTipsPanel, false))
            {
                TotalRewardPanel panel = uiMgr.GetPanel(PanelType.TotalRewardTipsPanel).GetComponent<TotalRewardPanel>();
                panel.Init(itemList, null);
            }
        }
        else
        {
            uiMgr.OpenPanel(pType, false, new ItemTipsParam(itemId, validity));
        }
    }
}
