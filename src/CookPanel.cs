/*
 * Builds the scrolling cook menu and keeps it in step with the cook manager. Awake creates one
 * FoodItem for each cooking config whose level is nonzero. It also subscribes to this panel's own
 * open event, the cooking-effect panel, the grid sort, the centering controller and the manager's
 * change events. Opening the panel, or a cook-info change while it is open, refreshes item states
 * and effects, centers the highest food the cook level allows and reopens the sibling panels. When
 * scrolling settles, the centered food is reported to the manager as the current selection.
 */
using UnityEngine;
using System.Collections.Generic;

public class CookPanel : MonoBehaviour
{
	public OpenClosePanel specialFoodPanel;
	public OpenClosePanel curFoodPanel;
    public OpenClosePanel digestPanel;

    public FoodItem templateFoodItem;

    public UIGrid gridCookMenu;
    public UICenterOnChild foodCenterController;
    public UIPanel _scrollViewPanel;
    public OpenClosePanel cookingEffectPanel;
    public UILabel cookNumLab;

    /// <summary>
    /// Filled once by InitFoodItems in the order the config dictionary enumerates. Every refresh
    /// loops over this list, while the grid's custom sort reorders only the child transforms.
    /// </summary>
    private List<FoodItem> _foodItemList = new List<FoodItem>();
    /// <summary>
    /// The item that OnCenteringItem last highlighted, kept so it can be un-highlighted when a
    /// different item reaches the center.
    /// </summary>
    private FoodItem lastTimeFoodItem;

    private OpenClosePanel _openClosePanel;

    #region unity interface
	// Called once at Awake
	private void Awake()
    {
        // Every one of these is used later without a check. If any is unbound, the error is logged
        // in debug builds only, and the panel skips all subscriptions and item creation, so it
        // stays inert.
        if (gridCookMenu == null || templateFoodItem == null || foodCenterController == null || _scrollViewPanel == null || cookingEffectPanel == null || cookNumLab == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("Bind Error: bind objects can not be null.");
            }
            return;
        }
        _openClosePanel = GetComponent<OpenClosePanel>();
        // This subscription is what runs the full refresh each time the panel starts opening.
        _openClosePanel.OnOpenStartEvent += OnPanelOpenStart;

        cookingEffectPanel.OnOpenStartEvent += OnCookingEffectPanelOpen;
        cookingEffectPanel.OnCloseFinishedEvent += OnCookingEffectPanelClose;

        // With Custom sorting, Reposition orders children through SortFoodItem, by food level and
        // then by id.
        gridCookMenu.sorting = UIGrid.Sorting.Custom;
        gridCookMenu.onCustomSort += SortFoodItem;

        // ScrollFinish commits the selection to the manager. OnCenteringItem only moves the visual
        // highlight while the user drags.
        foodCenterController.onFinished += ScrollFinish;
        foodCenterController.onCenter += OnCenteringItem;

        CookMgr cookMgr = GameManager.Instance.CookMgr;
        cookMgr.OnCookInfoChangeEvent += OnCookInfoChange;
        cookMgr.OnFoodMaterialChangedEvent += OnFoodMaterialChanged;
        cookMgr.OnCookLevelChangeEvent += OnCookLevelChange;
        cookMgr.OnEatFoodTimesChangeEvent += OnEatFoodTimesChange;
        cookMgr.OnEatFoodMaxStoreTimesChangeEvent += OnEatFoodMaxStoreTimesChange;

        // Items are created after every handler is attached.
        InitFoodItems();
	}

    /// <summary>
    /// Each unsubscribe is guarded, because Awake may have returned before binding anything and
    /// GameManager.Instance is checked for null first.
    /// </summary>
    private void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelOpenStart;
        }
        if (cookingEffectPanel != null)
        {
            cookingEffectPanel.OnOpenStartEvent -= OnCookingEffectPanelOpen;
            cookingEffectPanel.OnCloseFinishedEvent -= OnCookingEffectPanelClose;
        }
        if (foodCenterController != null)
        {
            foodCenterController.onFinished -= ScrollFinish;
            foodCenterController.onCenter -= OnCenteringItem;
        }

        GameManager gm = GameManager.Instance;
        if (gm != null)
        {
            gm.CookMgr.OnCookInfoChangeEvent -= OnCookInfoChange;
            gm.CookMgr.OnFoodMaterialChangedEvent -= OnFoodMaterialChanged;
            gm.CookMgr.OnCookLevelChangeEvent -= OnCookLevelChange;
            gm.CookMgr.OnEatFoodTimesChangeEvent -= OnEatFoodTimesChange;
            gm.CookMgr.OnEatFoodMaxStoreTimesChangeEvent -= OnEatFoodMaxStoreTimesChange;
        }
    }
    #endregion
    
    private void InitFoodItems()
    {
        Dictionary<int, CookingConfig> cookingConfigs = ConfigManager.Instance.Cooking.Configs;
        GameObject gridCookMenuObj = gridCookMenu.gameObject;
        foreach (CookingConfig cookConfig in cookingConfigs.Values)
        {
            // Configs with FoodLevel 0 get no menu entry. For example, configs at levels 0, 1 and
            // 2 yield two items.
            if (cookConfig.FoodLevel == 0)
            {
                continue;
            }
            FoodItem foodItem = (FoodItem)(Instantiate(templateFoodItem, Vector3.zero, Quaternion.identity));
            NGUITools.AttachChild(gridCookMenuObj, foodItem.gameObject);
            // The clone is given the template's local scale after being attached under the grid.
            foodItem.transform.localScale = templateFoodItem.transform.localScale;
            _foodItemList.Add(foodItem);
            // Init also evaluates the level requirement and the new badge, so the item is fully
            // set up before it is activated.
            foodItem.Init(cookConfig);
            foodItem.gameObject.SetActive(true);
        }
    }
    
    
    private void OnPanelOpenStart(object param)
    {
        // Reposition runs first so the grid order is applied before CenterFoodByLevel centers on
        // an item's transform.
        gridCookMenu.Reposition();
        UnlockNewFoodItems();
        UpdateCookEffect();
        CenterFoodByLevel();
        specialFoodPanel.OpenPanel();
        curFoodPanel.OpenPanel();
        UpdateDigestPanel();
        UpdateCanEatFoodTimes();
    }

    private void OnCookInfoChange()
    {
        // While closed, the refresh is skipped, because OnPanelOpenStart repeats the same steps on
        // the next open.
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        UnlockNewFoodItems();
        UpdateCookEffect();
        CenterFoodByLevel();
        specialFoodPanel.OpenPanel();
        curFoodPanel.OpenPanel();
        UpdateDigestPanel();
        UpdateCanEatFoodTimes();
    }

    private void OnFoodMaterialChanged(ItemInfo item)
    {
        // Only the effects depend on material counts, so only they are refreshed.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        UpdateCookEffect();
    }

    /// <summary>
    /// 开始的时候要滚动到菜肴等级
    /// </summary>
    private void CenterFoodByLevel()
    {
        int cookLevel = GameManager.Instance.CookMgr.CookLevel;
        int i;
        // Scans from the end of the list and centers on the first item whose level does not exceed
        // the cook level. For example, with items at levels 1, 3 and 5 and cook level 4, level 5
        // is skipped and level 3 is centered.
        for (i = _foodItemList.Count - 1; i >= 0; i--)
        {
            FoodItem foodItem = _foodItemList[i];
            if (foodItem.FoodLevel <= cookLevel)
            {
                foodCenterController.CenterOn(foodItem.transform, false, false);
                break;
            }
        }
        // i reaches -1 only when no item qualifies, such as cook level 0 when every item is level
        // 1 or higher.
        if (Global.DEBUG && i < 0)
        {
            Debug.LogWarning(string.Format("Failed to find food for cook level {0}!", cookLevel));
        }
    }

    /// <summary>
    /// 滑动结束时触发
    /// </summary>
	void ScrollFinish () 
	{
        GameObject centerObj = foodCenterController.centeredObject;
        // Nothing happens if nothing is centered or the centered child has no FoodItem.
        if (centerObj != null)
        {
            FoodItem foodItem = centerObj.GetComponent<FoodItem>();
            if (foodItem != null)
            {
                // Selection is set before CheckNewState, so the badge reads the manager's visited
                // state after this selection. Effects are recomputed because the visible items
                // change with the scroll position.
                GameManager.Instance.CookMgr.SetCurSelectFood(foodItem.FoodID);
                UpdateCookEffect();
                foodItem.CheckNewState();
            }
        }
	}

    /// <summary>
    /// 滚动过程中中间的菜肴变化时触发
    /// </summary>
    private void OnCenteringItem(GameObject centerObj)
    {
        if (centerObj != null)
        {
            FoodItem foodItem = centerObj.GetComponent<FoodItem>();
            if (foodItem != null)
            {
                // The new item is marked first, and the previous one is cleared only if it
                // differs, so re-centering the same item leaves it selected.
                foodItem.IsSelected = true;
                if (lastTimeFoodItem != null && lastTimeFoodItem != foodItem)
                {
                    lastTimeFoodItem.IsSelected = false;
                }
                lastTimeFoodItem = foodItem;
            }
        }
    }
    
    private void UpdateDigestPanel()
    {
        // Reopening the digest panel fires its open-start handler, which redraws the countdown.
        digestPanel.OpenPanel();
    }

    private void UpdateCookEffect()
    {
        // Uses the current open state. The cooking-effect event handlers pass the state explicitly
        // instead.
        UpdateCookEffectChecked(cookingEffectPanel.IsOpened);
    }

    /// <summary>
    /// 更新菜品特效, 当烹饪时不显示
    /// </summary>
    /// <param name="isCookEffectPanelOpened"></param>
    private void UpdateCookEffectChecked(bool isCookEffectPanelOpened)
    {
        for (int i = 0; i < _foodItemList.Count; i++)
        {
            FoodItem foodItem = _foodItemList[i];
            // An effect shows only when three things hold: the item lies inside the scroll panel's
            // visible area, CheckCanCookFood returns Success, and no cooking effect is open. Every
            // other item's effect is turned off. For example, a visible, cookable item gets false
            // while the cooking effect is open.
            if (_scrollViewPanel.IsVisible(foodItem.transform.position))
            {
                CookingConfig cookConfig = ConfigManager.Instance.Cooking.GetConfigById(foodItem.FoodID);
                CookMgr cookMgr = GameManager.Instance.CookMgr;
                if (cookMgr.CheckCanCookFood(cookConfig) == CookFoodResult.Success)
                {
                    foodItem.IsVisible = !isCookEffectPanelOpened;
                    continue;
                }
            }
            foodItem.IsVisible = false;
        }
    }

    private void UnlockNewFoodItems()
    {
        for (int i = 0; i < _foodItemList.Count; i++)
        {
            // Only re-evaluates each item's level requirement, greying or restoring it, and
            // re-applies its effect flag.
            _foodItemList[i].UpdateFoodState();
        }
    }

    private static int SortFoodItem(Transform a, Transform b)
    {
        // Every grid child must carry a FoodItem with a known config, because neither lookup is
        // checked.
        FoodItem foodItemA = a.GetComponent<FoodItem>();
        FoodItem foodItemB = b.GetComponent<FoodItem>();
        CookingConfigs cookingConfigs = ConfigManager.Instance.Cooking;
        CookingConfig cookConfigA = cookingConfigs.GetConfigById(foodItemA.FoodID);
        CookingConfig cookConfigB = cookingConfigs.GetConfigById(foodItemB.FoodID);
        // Ascending by level, then by id. For example, two level-2 items with ids 7 and 3 compare
        // as 1, so id 3 comes first.
        int result = cookConfigA.FoodLevel.CompareTo(cookConfigB.FoodLevel);
        if (result == 0)
        {
            result = cookConfigA.FoodId.CompareTo(cookConfigB.FoodId);
        }
        return result;
    }

    public void OnOpenMainPanel()
    {
        // Closes this panel through the scene UI manager, and does nothing if no manager exists.
        MainSceneUIManager sceneUI = SceneSingleton<MainSceneUIManager>.Instance;
        if (sceneUI != null)
        {
            sceneUI.ClosePanel(PanelType.CookPanel);
        }
    }

    private void OnCookingEffectPanelOpen(object param)
    {
        // Opening the cooking effect hides every item's effect.
        UpdateCookEffectChecked(true);
    }

    private void OnCookingEffectPanelClose()
    {
        // Closing it recomputes the effects from visibility and cookability.
        UpdateCookEffectChecked(false);
    }

    /// <summary>
    /// Unlike the cook-info handler, this runs whether or not the panel is open.
    /// </summary>
    private void OnCookLevelChange()
    {
        UnlockNewFoodItems();
        UpdateCookEffect();
        CenterFoodByLevel();
    }

    private void OnEatFoodTimesChange()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        // Eat-time changes also reopen the digest panel so its countdown is redrawn.
        UpdateCanEatFoodTimes();
        UpdateDigestPanel();
    }

    private void OnEatFoodMaxStoreTimesChange()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        UpdateCanEatFoodTimes();
    }

    private void UpdateCanEatFoodTimes()
    {
        CookMgr cookMgr = GameManager.Instance.CookMgr;
        // Formats a localized string with the current eat times and the maximum that can be
        // stored.
        cookNumLab.text = string.Format(LanUtil.GetLanStr(LanConfig.Code_6581), cookMgr.EatFoodTimes, cookMgr.EatFoodMaxStoreTimes);
    }
}
