/*
 * Shows the current special dish in a panel: name, required fight ability, gold and energy gains
 * and icon, all read from the cooking config for CookMgr.CurSpecialFoodId. It refreshes on open
 * and on cook-manager events while open, toggles the can-cook effect, sends the eat request from
 * the cook button, and opens the reward panel when a dish is eaten. The panel closes itself when
 * there is no special dish or no config for it.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(OpenClosePanel))]
public class SpecialFoodPanel : MonoBehaviour
{
    public UILabel labSpecialFoodName;
    public UILabel labSpecialFoodNeed;
    public UILabel labSpecialFoodAddMoney;
    public UILabel labSpecialFoodAddEnergy;
    public UISprite imgSpecialFood;
    public OneTimeEffect specialCanCookEffect;
    public UIButton cookBtn;

    private OpenClosePanel _selfOpenClosePanel;
    private List<RewardItem> _rewardList = new List<RewardItem>();

    private void Awake()
    {
        // Any missing binding aborts setup, so no events are subscribed and the button stays
        // unwired.
        if (labSpecialFoodName == null || labSpecialFoodNeed == null ||
            labSpecialFoodAddMoney == null || labSpecialFoodAddEnergy == null || imgSpecialFood == null ||
            specialCanCookEffect == null || cookBtn == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("Bind Error: bind objects can not be null.");
            }
            return;
        }

        _selfOpenClosePanel = GetComponent<OpenClosePanel>();
        _selfOpenClosePanel.OnOpenStartEvent += OnPanelOpenStart;

        CookMgr cookMgr = Singleton<GameManager>.Instance.CookMgr;
        cookMgr.OnCookInfoChangeEvent += OnCookInfoChange;
        cookMgr.OnSpecialCanEatChangeEvent += UpdateSpecialCanCookEffect;
        cookMgr.OnEatSpecialFoodEvent += OnEatSpecialFood;

        EventDelegate.Add(cookBtn.onClick, OnEatSpecialFoodClick);
    }

    private void OnDestroy()
    {
        // Unsubscribing is skipped when the GameManager instance is null.
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.CookMgr.OnCookInfoChangeEvent -= OnCookInfoChange;
            gameMgr.CookMgr.OnEatSpecialFoodEvent -= OnEatSpecialFood;
            gameMgr.CookMgr.OnSpecialCanEatChangeEvent -= UpdateSpecialCanCookEffect;
        }
    }

    private void OnPanelOpenStart(object param)
    {
        CookMgr cookMgr = Singleton<GameManager>.Instance.CookMgr;
        // An id of 0 means no special dish, so the panel is closed right away.
        if (cookMgr.CurSpecialFoodId == 0)
        {
            _selfOpenClosePanel.Close(false);
            return;
        }

        UpdateCurSpecialFood();
        UpdateSpecialCanCookEffect();
    }

    /// <summary>
    /// Does nothing while closed; the labels catch up on the next open.
    /// </summary>
    private void UpdateCurSpecialFood()
    {
        if (_selfOpenClosePanel.IsOpened == false)
        {
            return;
        }

        CookMgr cookMgr = Singleton<GameManager>.Instance.CookMgr;
        var cooking = Singleton<ConfigManager>.Instance.Cooking;
        CookingConfig cookingConfig = cooking.GetConfigById(cookMgr.CurSpecialFoodId);
        if (cookingConfig == null)
        {
            _selfOpenClosePanel.Close(false);
            return;
        }

        labSpecialFoodName.text = LanUtil.GetLanStr(cookingConfig.FoodName);
        labSpecialFoodNeed.text = string.Format(LanUtil.GetLanStr(3402), cookingConfig.FightAbility);
        // Gold and energy share the same localized format, 3406.
        labSpecialFoodAddMoney.text = string.Format(LanUtil.GetLanStr(3406), cookingConfig.AddGold);
        labSpecialFoodAddEnergy.text = string.Format(LanUtil.GetLanStr(3406), cookingConfig.AddEnergy);

        ResourceConfig mapInfo = null;
        ResourceConfig.Resource res = ResourceConfig.GetResource(
            ResourceConfig.ResourceType.FoodSmall, cookingConfig.FoodId, out mapInfo);
        // Without a small-food resource the previous icon stays.
        if (res != null)
        {
            imgSpecialFood.atlas = mapInfo.IconAtlas;
            imgSpecialFood.spriteName = res.iconSprite;
            imgSpecialFood.MakePixelPerfect();
        }
    }

    private void UpdateSpecialCanCookEffect()
    {
        if (_selfOpenClosePanel.IsOpened == false)
        {
            return;
        }

        specialCanCookEffect.enabled = Singleton<GameManager>.Instance.CookMgr.IsSpecialCanEat;
    }

    /// <summary>
    /// On refusal a tip shows the fight ability the dish needs, looked up by the current id.
    /// </summary>
    private void OnEatSpecialFoodClick()
    {
        CookMgr cookMgr = Singleton<GameManager>.Instance.CookMgr;
        bool result = cookMgr.EatCurSpecialFood();
        if (result == false)
        {
            var cooking = Singleton<ConfigManager>.Instance.Cooking;
            CookingConfig cookingConfig = cooking.GetConfigById(cookMgr.CurSpecialFoodId);
            string tips = string.Format(LanUtil.GetLanStr(3405), cookingConfig.FightAbility);
            Singleton<AlertMgr>.Instance.OpenSimpleTips(tips, null);
        }
    }

    private void OnCookInfoChange()
    {
        if (_selfOpenClosePanel.IsOpened == false)
        {
            return;
        }

        UpdateCurSpecialFood();
    }

    /// <summary>
    /// Runs whether or not this panel is open. The gold gain is listed as item id 2 and the energy
    /// gain as item id 7, each only when positive, and the panel then refreshes for the next dish.
    /// </summary>
    private void OnEatSpecialFood(int specialFoodId)
    {
        var cooking = Singleton<ConfigManager>.Instance.Cooking;
        CookingConfig cookingConfig = cooking.GetConfigById(specialFoodId);
        if (cookingConfig == null)
        {
            return;
        }

        // 显示奖励
        UIManager uiMgr = Singleton<UIManager>.Instance;
        OpenClosePanel rewardPanel = uiMgr.GetPanel(PanelType.RewardPanel);
        if (rewardPanel != null)
        {
            rewardPanel.Open(false, null, null);

            _rewardList.Clear();
            if (cookingConfig.AddGold > 0)
            {
                _rewardList.Add(new RewardItem() { itemId = 2, itemCount = cookingConfig.AddGold });
            }
            if (cookingConfig.AddEnergy > 0)
            {
                _rewardList.Add(new RewardItem() { itemId = 7, itemCount = cookingConfig.AddEnergy });
            }
            RewardPanel panel = rewardPanel.GetComponent<RewardPanel>();
            panel.UpdateReward(_rewardList, null, null, false);
        }

        UpdateCurSpecialFood();
    }
}
