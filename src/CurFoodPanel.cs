/*
 * Shows the detail view of the food the cook manager has selected: large image, name, gains,
 * three-star chance, cook level with its exp bar, and required materials. It refreshes when the
 * panel opens and on cook-manager events, and most handlers skip work while the object is
 * inactive. The cook button asks the manager to cook and answers each failure with a tip, or with
 * an offer to pay soul when materials are short. The cook-button effect is suppressed while the
 * cooking-effect panel is open. That panel is opened when a cook completes, or on open when an eat
 * is still unfinished.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 更新中间的详细的选中的菜肴
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class CurFoodPanel : MonoBehaviour
{
    /// <summary>
    /// 大的菜品图
    /// </summary>
    public UISprite imgBigFood;

    /// <summary>
    /// 菜名
    /// </summary>
    public UILabel labCurFoodName;

    /// <summary>
    /// 加金币
    /// </summary>
    public UILabel goldAddLabel;

    /// <summary>
    /// 加体力
    /// </summary>
    public UILabel healthAddLabel;

    /// <summary>
    /// 出满分概率
    /// </summary>
    public UILabel threeStarLabel;

    /// <summary>
    /// 烹饪等级
    /// </summary>
    public UILabel cookLevelLabel;
    
    /// <summary>
    /// 加烹饪经验
    /// </summary>
    public UILabel cookAddExpLabel;

    /// <summary>
    /// 经验显示
    /// </summary>
    public UISprite expBarSprite;

    /// <summary>
    /// 经验显示
    /// </summary>
    public UILabel expValueLabel;

    public UIButton cookBtn;
    /// <summary>
    /// Enabled only when the selected food can be cooked and no cooking effect is showing.
    /// </summary>
    public OneTimeEffect cookBtnEffect;
    /// <summary>
    /// Reused as material slot 0 and cloned for any further slots.
    /// </summary>
    public ItemIconInfo templateNeedItem;
    public UIGridSpec gridCookNeed;

    /// <summary>
    /// Not included in the Awake null check, but used by open and complete handlers.
    /// </summary>
    public OpenClosePanel cookingEffectPanel;

    /// <summary>
    /// 附加收益显示
    /// </summary>
    public UILabel foodExtraProfitLab;

    private OpenClosePanel _selfOpenClosePanel;

    /// <summary>
    /// Material slots in index order. It only grows, and unused slots are deactivated rather than
    /// destroyed.
    /// </summary>
    private List<ItemIconInfo> _needItemList;

    // Called once at Awake
    private void Awake()
    {
        if (imgBigFood == null || labCurFoodName == null || goldAddLabel == null || healthAddLabel == null || cookLevelLabel == null || cookAddExpLabel == null || threeStarLabel == null || expBarSprite == null || expValueLabel == null || cookBtn == null || cookBtnEffect == null || templateNeedItem == null || gridCookNeed == null || foodExtraProfitLab == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("Bind Error: bind objects can not be null.");
            }
            return;
        }
        // On a failed bind nothing below runs, so the panel never refreshes.
        _selfOpenClosePanel = GetComponent<OpenClosePanel>();
        _selfOpenClosePanel.OnOpenStartEvent += OnPanelOpenStart;

        cookingEffectPanel.OnOpenStartEvent += OnCookingEffectPanelOpen;
        cookingEffectPanel.OnCloseFinishedEvent += OnCookingEffectPanelClose;

        CookMgr cookMgr = GameManager.Instance.CookMgr;
        cookMgr.OnFoodMaterialChangedEvent += OnFoodMaterialChanged;
        cookMgr.OnFoodExtraProfitChangeEvent += OnFoodExtraProfitChange;
        cookMgr.OnCookInfoChangeEvent += OnCookInfoChange;
        cookMgr.OnCurSelectFoodChangeEvent += OnCurFoodChange;
        cookMgr.OnCookFoodCompleteEvent += OnCookFoodComplete;
        cookMgr.OnUseFoodResultEvent += OnUseFoodResult;

        // Routes the cook button's click to OnCookFoodClick.
        EventDelegate.Add(cookBtn.onClick, OnCookFoodClick);

        _needItemList = new List<ItemIconInfo>();
        // The template is seeded as the first slot, so a single-material food needs no clone.
        _needItemList.Add(templateNeedItem);
        gridCookNeed.sorting = UIGridSpec.Sorting.Custom;
        // The custom sort orders slots by the index stored in their names, which UpdateNeedItems
        // sets.
        gridCookNeed.onCustomSort += SortCookNeed;
    }

    private void OnDestroy()
    {
        if (_selfOpenClosePanel != null)
        {
            _selfOpenClosePanel.OnOpenStartEvent -= OnPanelOpenStart;
        }
        if (cookingEffectPanel != null)
        {
            cookingEffectPanel.OnOpenStartEvent -= OnCookingEffectPanelOpen;
            cookingEffectPanel.OnCloseFinishedEvent -= OnCookingEffectPanelClose;
        }

        GameManager gm = GameManager.Instance;
        if (gm != null)
        {
            gm.CookMgr.OnFoodMaterialChangedEvent -= OnFoodMaterialChanged;
            gm.CookMgr.OnFoodExtraProfitChangeEvent -= OnFoodExtraProfitChange;
            gm.CookMgr.OnCookInfoChangeEvent -= OnCookInfoChange;
            gm.CookMgr.OnCurSelectFoodChangeEvent -= OnCurFoodChange;
            gm.CookMgr.OnCookFoodCompleteEvent -= OnCookFoodComplete;
            gm.CookMgr.OnCookLevelChangeEvent -= OnCookLevelChange;
            gm.CookMgr.OnUseFoodResultEvent -= OnUseFoodResult;
        }
    }

    private void OnPanelOpenStart(object param)
    {
        UpdateFood();
        // A positive unfinished eat id means a result is still pending, so the cooking effect is
        // opened with a null parameter. OnCookFoodComplete passes the cooked food id instead.
        if (GameManager.Instance.CookMgr.UnfinishEatFoodId > 0)
        {
            cookingEffectPanel.Open(false, null, null);
        }
    }

    private void OnCookFoodClick()
    {
        CookMgr cookMgr = GameManager.Instance.CookMgr;
        // Success and any other result get no prompt here.
        CookFoodResult result = cookMgr.CookCurFood();
        if (result == CookFoodResult.NoEatFoodTimes)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(LanConfig.Code_3404), null);
        }
        else if (result == CookFoodResult.NotEnoughCookLevel)
        {
            // The tip is filled with the level the selected food requires.
            Singleton<AlertMgr>.Instance.OpenSimpleTips(string.Format(LanUtil.GetLanStr(LanConfig.Code_3471), cookMgr.CurSelectFoodConfig.FoodLevel), null);
        }
        //原材料不足
        else if (result == CookFoodResult.NotEnoughMaterial)
        {
            // Missing materials lead to a soul-cost confirmation instead of a plain tip.
            OpenCookBySoulConfirmPanel();
        }
    }

    private void OnFoodMaterialChanged(ItemInfo item)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        // Only the slot whose ItemId matches is redrawn. The search includes deactivated slots.
        ItemIconInfo itemInfo = GetNeedMaterialByItemId(item.ItemId);
        if (itemInfo == null)
        {
            return;
        }
        itemInfo.UpdateItem();
    }

    private void OnCookInfoChange()
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        UpdateFood();
    }

    private void OnCookFoodComplete(int foodId)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        // The cooked food's id is handed to the effect panel as its open parameter.
        cookingEffectPanel.Open(false, foodId, null);
    }

    private void OnCurFoodChange()
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        UpdateFood();
    }

    private void OnUseFoodResult(EatFoodType type)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        // Eating changes cook level and exp, so only those and the three-star chance are redrawn,
        // not the food details.
        UpdateCookLevel();
        UpdateThreeStarProbability();
    }

    private void OnCookLevelChange()
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        UpdateCookLevel();
        UpdateThreeStarProbability();
    }

    /// <summary>
    /// 更新当前烹饪等级及当前菜品相关UI
    /// </summary>
    private void UpdateFood()
    {
        // Cook level and chance come first, then the image, gains, materials and button effect.
        UpdateCookLevel();
        UpdateThreeStarProbability();
        UpdateCurrentFood();
    }
    
    private void UpdateCookLevel()
    {
        //刷新烹饪等级
        int cookLv = GameManager.Instance.CookMgr.CookLevel;
        cookLevelLabel.text = cookLv.ToString();

        //刷新经验进度条
        int maxLevel = GameManager.Instance.CookMgr.MaxCookLevel;
        // Above the maximum level no level config is read. The label shows 0/0 and the bar is
        // empty.
        if (cookLv > maxLevel)
        {
            expValueLabel.text = string.Format(LanUtil.GetLanStr(LanConfig.Code_3427), 0, 0);
            expBarSprite.fillAmount = 0;
        }
        else
        {
            CookingLevelConfig cookLvConfig = ConfigManager.Instance.CookingLevelConfig.GetConfigById(cookLv);
            int curLvExp = GameManager.Instance.CookMgr.CurRestUpLevelExp;
            int maxExp = cookLvConfig.Exp;
            expValueLabel.text = string.Format(LanUtil.GetLanStr(LanConfig.Code_3427), curLvExp, maxExp);
            // The fill is the exp gained toward the next level over that level's Exp. For example,
            // 30 of 120 gives 0.25.
            expBarSprite.fillAmount = curLvExp / (float)(maxExp);
        }
    }

    /// <summary>
    /// 更新当前选中的菜品相
    /// </summary>
    private void UpdateCurrentFood()
    {
        CookingConfig foodConfig = GameManager.Instance.CookMgr.CurSelectFoodConfig;
        // With no selection, the image, gains and materials stay as they were.
        if (foodConfig == null)
        {
            return;
        }
        //图片、菜名部分
        ResourceConfig resConfig = null;
        ResourceConfig.Resource resChunk = ResourceConfig.GetResource(ResourceConfig.ResourceType.FoodBig, (int)foodConfig.FoodId, out resConfig);
        // If no big-image resource is found, the previous sprite stays, but the name is always
        // updated.
        if (resChunk != null)
        {
            imgBigFood.atlas = resConfig.IconAtlas;
            imgBigFood.spriteName = resChunk.iconSprite;
            imgBigFood.MakePixelPerfect();
        }
        labCurFoodName.text = LanUtil.GetLanStr(foodConfig.FoodName);

        UpdateFoodProfit();

        UpdateNeedItems(foodConfig.Material);

        // Passes the live open state of the cooking-effect panel.
        CheckToShowCookBtnEffect(cookingEffectPanel.IsOpened);
    }

    #region 烹饪等级及三星概率
    /// <summary>
    /// 更新三星概率
    /// </summary>
    private void UpdateThreeStarProbability()
    {
        CookMgr cookMgr = GameManager.Instance.CookMgr;
        CookingConfig curSelectFoodConfig = cookMgr.CurSelectFoodConfig;
        if (curSelectFoodConfig == null)
        {
            return;
        }

        // Below the required level, a fixed localized text replaces the percentage.
        if (!cookMgr.HasEnoughCookLevel(curSelectFoodConfig))
        {
            threeStarLabel.text = LanUtil.GetLanStr(LanConfig.Code_3499);
            return;
        }

        float prob = cookMgr.CalculateThreeStarProbablity(curSelectFoodConfig.FoodLevel);
        threeStarLabel.text = string.Format(LanUtil.GetLanStr(LanConfig.Code_3498), prob);
    }
    #endregion

    private void CheckToShowCookBtnEffect(bool isCookingEffectOpen)
    {
        if (isCookingEffectOpen)
        {
            // The effect is kept off during cooking whatever the cook state is.
            cookBtnEffect.enabled = false;
            return;
        }
        CookMgr cookMgr = GameManager.Instance.CookMgr;
        // Otherwise the effect is on exactly when CheckCanCookFood returns Success.
        cookBtnEffect.enabled = cookMgr.CheckCanCookFood(cookMgr.CurSelectFoodConfig) == CookFoodResult.Success;
    }

    /// <summary>
    /// 更新所需原材料
    /// </summary>
    /// <param name="itemNeeds"></param>
    private void UpdateNeedItems(ItemNeed[] itemNeeds)
    {
        int needCount = itemNeeds.Length;
        int itemCount = _needItemList.Count;
        Transform itemTrans = templateNeedItem.transform;
        Transform gridCookNeedTrans = gridCookNeed.transform;
        ItemIconInfo itemIconInfo;
        int i;
        // Existing slots are reused and clones are added as needed. For example, with 3 slots and
        // 2 needs, slots 0 and 1 are filled and slot 2 is hidden. With 5 needs, 2 clones are
        // added.
        for (i = 0; i < needCount; i++)
        {
            if (i < itemCount)
            {
                itemIconInfo = _needItemList[i];
            }
            else
            {
                // A clone is placed at the template's world position and rotation, parented under
                // the grid, and given the template's local scale.
                itemIconInfo = (ItemIconInfo)Instantiate(templateNeedItem, itemTrans.position, itemTrans.rotation);
                Transform itemTransform = itemIconInfo.transform;
                itemTransform.parent = gridCookNeedTrans;
                itemTransform.localScale = itemTrans.localScale;
                _needItemList.Add(itemIconInfo);
            }
            itemIconInfo.gameObject.SetActive(true);
            // The index is stored as the name so SortCookNeed can restore material order after
            // Reposition.
            itemIconInfo.name = i.ToString();
            ItemNeed itemNeed = itemNeeds[i];
            itemIconInfo.SetItemEx(itemNeed.id, itemNeed.count, 0);
        }
        for (; i < itemCount; i++)
        {
            _needItemList[i].gameObject.SetActive(false);
        }
        gridCookNeed.Reposition();
    }

    private static int SortCookNeed(Transform a, Transform b)
    {
        // Every grid child must be named with an integer, or int.Parse throws a FormatException.
        int indexA = int.Parse(a.name);
        int indexB = int.Parse(b.name);
        return indexA.CompareTo(indexB);
    }

    #region 开锅
    /// <summary>
    /// 开锅灵魂砸钱
    /// </summary>
    private void OpenCookBySoulConfirmPanel()
    {
        CookMgr cookMgr = GameManager.Instance.CookMgr;
        int cost = cookMgr.CalculateSoulCost(cookMgr.CurSelectFoodConfig);
        // Shows the soul cost and asks for confirmation. CookBySoulClose receives the answer.
        Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(string.Format(LanUtil.GetLanStr(LanConfig.Code_3430), cost), CookBySoulClose, null, null, true);
    }

    private void CookBySoulClose(bool isTrue)
    {
        // A "no" answer does nothing.
        if (isTrue)
        {
            bool isSoulEnough = GameManager.Instance.CookMgr.CookCurFoodBySoul();
            if (!isSoulEnough)
            {
                // A false return from the manager is answered with the recharge notice.
                Singleton<AlertMgr>.Instance.NoticeRechargeSoul();
            }
        }
    }
    #endregion

    private void OnCookingEffectPanelOpen(object param)
    {
        CheckToShowCookBtnEffect(true);
    }

    private void OnCookingEffectPanelClose()
    {
        CheckToShowCookBtnEffect(false);
    }

    private void OnFoodExtraProfitChange()
    {
        // Gated on the panel being open, unlike the other handlers, which check activeInHierarchy.
        if (!_selfOpenClosePanel.IsOpened)
        {
            return;
        }
        UpdateFoodProfit();
    }

    private void UpdateFoodProfit()
    {
        // profitValue is the extra over the manager's base profit. When it is zero, the label is
        // hidden and the gains equal the config values.
        int profitValue = GameManager.Instance.CookMgr.FoodProfit - CookMgr.BASE_PROFIT;
        if (profitValue == 0)
        {
            foodExtraProfitLab.gameObject.SetActive(false);
        }
        else
        {
            foodExtraProfitLab.gameObject.SetActive(true);
            // The label shows profitValue scaled by 0.01.
            foodExtraProfitLab.text = string.Format(LanUtil.GetLanStr(LanConfig.Code_101002), profitValue*0.01f);
        }

        CookingConfig foodConfig = GameManager.Instance.CookMgr.CurSelectFoodConfig;
        // Gold, energy and cook exp are each scaled by one plus profitValue times
        // Global.INT_TO_FLOAT_FACTOR, then rounded. The current selection is not checked for null
        // here.
        int goldAdd = MathUtil.RoundToInt(foodConfig.AddGold * (1 + profitValue*Global.INT_TO_FLOAT_FACTOR));
        goldAddLabel.text = string.Format(LanUtil.GetLanStr(LanConfig.Code_3406), goldAdd);
        int healthAdd = MathUtil.RoundToInt(foodConfig.AddEnergy * (1 + profitValue*Global.INT_TO_FLOAT_FACTOR));
        healthAddLabel.text = string.Format(LanUtil.GetLanStr(LanConfig.Code_3406), healthAdd);
        int cookLvAdd = MathUtil.RoundToInt(foodConfig.AddCookExp * (1 + profitValue*Global.INT_TO_FLOAT_FACTOR));
        cookAddExpLabel.text = string.Format(LanUtil.GetLanStr(LanConfig.Code_3428), cookLvAdd);
    }

    private ItemIconInfo GetNeedMaterialByItemId(int itemId)
    {
        // A linear search that returns the first slot with a matching id, or null if none matches.
        for (int i = 0; i < _needItemList.Count; i++)
        {
            if (_needItemList[i].ItemId == itemId)
            {
                return _needItemList[i];
            }
        }
        return null;
    }
}
