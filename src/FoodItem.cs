/*
 * One entry in the cook menu. Init copies the food id and level from a config, sets the name,
 * level text and small icon, then evaluates the level requirement and the new badge. The icon is
 * greyed while the cook level is below the food level. The attached effect follows IsVisible, and
 * selection changes play the select or unselect tween.
 */
using UnityEngine;

public class FoodItem : MonoBehaviour
{
    public UIButton imgFoodIcon;
    public UILabel labFoodName;

    /// <summary>
    /// 显示新菜肴特效
    /// </summary>
    public UISprite imgNew;
    public OneTimeEffect _attachEffect;
    public UILabel foodLevelLabel;
    public UISprite foodItemSprite;
    public UISprite foodboardSprite;
    public UIPlayTween selectTween;
    public UIPlayTween unselectTween;

    private int _foodID;
    private int _foodLevel;
    
    private bool _isSelected;
    /// <summary>
    /// Starting at true means the first check changes the visuals only when the level is not met,
    /// so an unlocked item keeps its default material.
    /// </summary>
    private bool _isMeetLevelRequirement = true; // 默认的时候是可操作的

    private bool _isVisible = true;

    public bool IsSelected
    {
        get
        {
            return _isSelected;
        }
        set
        {
            // Tweens play only on an actual change.
            if (_isSelected != value)
            {
                _isSelected = value;
                OnFoodSelected(_isSelected);
            }
        }
    }

    public bool IsVisible
    {
        get
        {
            return _isVisible;
        }
        set
        {
            if (_isVisible != value)
            {
                _isVisible = value;
                ToggleVisibleEffect();
            }
        }
    }

    public int FoodID
    {
        get
        {
            return _foodID;
        }
    }

    public int FoodLevel
    {
        get
        {
            return _foodLevel;
        }
    }

    public void Init(CookingConfig cookConfig)
    {
        _foodID = cookConfig.FoodId;
        _foodLevel = cookConfig.FoodLevel;
        labFoodName.text = LanUtil.GetLanStr(cookConfig.FoodName);
        foodLevelLabel.text = _foodLevel.ToString();
        ResourceConfig resConfig = null;
        // If no small-icon resource is found, the sprite is left as it was.
        ResourceConfig.Resource resChunk = ResourceConfig.GetResource(ResourceConfig.ResourceType.FoodSmall, (int)cookConfig.FoodId, out resConfig);
        if (resChunk != null)
        {
            foodItemSprite.atlas = resConfig.IconAtlas;
            foodItemSprite.spriteName = resChunk.iconSprite;
            foodItemSprite.MakePixelPerfect();
        }
        UpdateFoodState();
        CheckNewState();
    }

    public void UpdateFoodState()
    {
        UpdateLevelRequirement();
    }

    public void CheckNewState()
    {
        // The badge shows only when the manager reports the food as not yet visited and the level
        // is met.
        imgNew.gameObject.SetActive(GameManager.Instance.CookMgr.IsNotVisitedFood(_foodID) && _isMeetLevelRequirement);
    }

    #region 烹饪等级需求
    /// <summary>
    /// 烹饪等级部分: 更新是否满足等级需求
    /// </summary>
    private void UpdateLevelRequirement()
    {
        CookingConfig foodConfig = ConfigManager.Instance.Cooking.GetConfigById(_foodID);
        int curCookLevel = GameManager.Instance.CookMgr.CookLevel;
        // For example, cook level 3 and food level 5 give false, so the icon is desaturated.
        bool isLevelOK = curCookLevel >= foodConfig.FoodLevel;
        if (_isMeetLevelRequirement == isLevelOK)
        {
            // Without a change, the material and effect are not touched.
            return;
        }
        _isMeetLevelRequirement = isLevelOK;
        SetDesaturate(!_isMeetLevelRequirement);
        ToggleVisibleEffect();
    }

    private void SetDesaturate(bool isDesaturate)
    {
        foodItemSprite.CustomMaterial = isDesaturate ? Singleton<UIManager>.Instance.DesaturateMaterial : null;
    }
    #endregion

    private void OnFoodSelected(bool isScaleBig)
    {
        // On an inactive object no tween plays, but the selected flag is already updated.
        if (!gameObject.activeSelf)
        {
            return;
        }
        if (isScaleBig)
        {
            selectTween.Play(true);
        }
        else
        {
            unselectTween.Play(true);
        }
    }

    private void ToggleVisibleEffect()
    {
        // Re-applies the stored visibility to the effect's enabled state.
        _attachEffect.enabled = _isVisible;
    }
}
