/*
 * Shows an item or icon sprite on the UISprite of the same GameObject, with optional text on
 * labNum. Both SetIcon overloads look the sprite up as an icon, mapping the id through IconConfig
 * unless iconSystem is Item. SetItem looks it up as an item resource, and SetIconRaw uses the icon
 * id as given. Each leaves the sprite unchanged when no resource is found, and the last item id is
 * kept for OnShowTips.
 */
using UnityEngine;

///<summary>
/// 图标icon显示控制脚本
/// </summary>

public class IconController : MonoBehaviour {
    #region 属性

    public UILabel labNum;

    public IconSystemId iconSystem;
    public ItemTipsType tipsType;

    #endregion



    #region 字段

    UISprite _iconImg;
    int _itemId;

    #endregion

    #region 接口

    void Awake() {
        // Every setter writes to this sprite, so the component needs a UISprite beside it.
        _iconImg = GetComponent<UISprite>();
        if (_iconImg == null) {
            if (Global.DEBUG) {
                Debug.LogError("Bind Error: bind objects can not be null.");
            }
            return;
        }
    }

    /// <summary>
    /// 设置图标
    /// </summary>
    public void SetIcon(ItemInfo item) {
        _itemId = item.ItemId;
        int iconId = iconSystem == IconSystemId.Item ? _itemId : ConfigManager.Instance.IconConfig.GetIconId(iconSystem, _itemId);
        ResourceConfig resConfig = null;
        ResourceConfig.Resource resource = ResourceConfig.GetResource(ResourceConfig.ResourceType.Icon, iconId, out resConfig);
        if (resource != null) {
            _iconImg.spriteName = resource.iconSprite;
            _iconImg.atlas = resConfig.IconAtlas;
        }
        if (labNum != null) {
            labNum.text = string.Format(LanUtil.GetLanStr(2004), item.ItemCount.ToString());
        }
    }


    /// <summary>
    /// 设置图标
    /// </summary>
    public void SetIcon(int itemId,double itemCount=0,string textFormat=null) {
        _itemId = itemId;
        int iconId = iconSystem == IconSystemId.Item ? _itemId : ConfigManager.Instance.IconConfig.GetIconId(iconSystem, _itemId);
        ResourceConfig resConfig = null;
        ResourceConfig.Resource resource = ResourceConfig.GetResource(ResourceConfig.ResourceType.Icon, iconId, out resConfig);
        if (resource != null) {
            _iconImg.spriteName = resource.iconSprite;
            _iconImg.atlas = resConfig.IconAtlas;
        }
        if (labNum != null) {
            // The format is applied only to whole counts: 3.0 with a format goes through
            // string.Format, while 2.5 or a null format falls back to ToString, giving "2.5".
            labNum.text = (textFormat == null || !IsInt(itemCount)) ? itemCount.ToString() : string.Format(textFormat, itemCount);
        }
    }

    /// <summary>
    /// 设置物品（可以弹出TIPS面板，使用物品Id查询）
    /// </summary>
    /// <param name="itemId"></param>
    /// <param name="tipType"></param>
    /// <param name="text"></param>
    public void SetItem(int itemId, ItemTipsType tipType, string text = "") {
        _itemId = itemId;
        // Also replaces tipsType, so OnShowTips uses the type passed here.
        tipsType = tipType;
        ResourceConfig resConfig = null;
        ResourceConfig.Resource resource = ResourceConfig.GetResource(ResourceConfig.ResourceType.Item, itemId, out resConfig);
        if (resource != null) {
            _iconImg.atlas = resConfig.IconAtlas;
            _iconImg.spriteName = resource.iconSprite;
        }
        if (labNum != null) {
            // Writes the text even when empty, clearing the label; SetIconRaw instead leaves the
            // label alone for null or empty text.
            labNum.text = text;
        }
    }

    /// <summary>
    /// 变灰
    /// </summary>
    public void SetDesaturate(bool isDesaturate) {
        // A non-null CustomMaterial is taken to mean greyed out, and an unchanged state returns
        // early so the material is not requested again.
        bool currIsDesaturated = _iconImg.CustomMaterial != null;
        if (currIsDesaturated == isDesaturate) { return; }
        if (isDesaturate) {
            _iconImg.CustomMaterial = Singleton<UIManager>.Instance.GetDesaturateMaterial(_iconImg.material);
        } else {
            _iconImg.CustomMaterial = null;
        }
    }


    public void SetIconRaw(int iconId,string text=""){
        ResourceConfig resConfig = null;
        ResourceConfig.Resource resource = ResourceConfig.GetResource(ResourceConfig.ResourceType.Icon, iconId, out resConfig);
        if (resource != null) {
            _iconImg.spriteName = resource.iconSprite;
            _iconImg.atlas = resConfig.IconAtlas;
        }
        if (labNum != null)
        {
            if (!string.IsNullOrEmpty(text))
            {
                labNum.text = text;
            }
           
        } 
    }

    public void OnShowTips() {
        ItemIconInfo.ShowTipsPanel(tipsType, _itemId, 0, null); 
    }

    /// <summary>
    /// Casting truncates toward zero, so 4.0 gives true, while 4.7 becomes 4, which differs, giving
    /// false.
    /// </summary>
    public static bool IsInt(double v){
        int intV = (int)v;
        return intV == v;
    }
    #endregion
}
