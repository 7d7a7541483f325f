/*
 * Confirmation panel for giving one bag type. Opening it with a boxed int bag type fills the VIP
 * requirement, cost, copy count, reward text, icon and discount from GangBagConfig and GangBagMgr.
 * The send button checks the VIP level and asks for a yes or no confirmation that shows the
 * discounted cost. On yes it sends the request through GangBagMgr, shows any problem it returns
 * and closes. Discount changes redraw the panel while it is open.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class GiveBagDetailPanel : MonoBehaviour
{
    public UILabel vipRequireLabel;
    public UILabel soulCostLabel;
    public UILabel bagCopyCountLabel;
    public UILabel rewardDescriptionLabel;
    public UIButton cancelBtn;
    public UIButton sendGangBagBtn;
    public UISprite bagSprite;
    public UILabel discountLab;

    private OpenClosePanel _selfOpenClosePanel;
    /// <summary>
    /// Bag type id, set on every open and reused by the send flow and the discount refresh.
    /// </summary>
    private int _bagType;

    void Awake()
    {
        if (vipRequireLabel == null || soulCostLabel == null || bagCopyCountLabel == null || rewardDescriptionLabel == null
            || cancelBtn == null || sendGangBagBtn == null || bagSprite == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("Bind Error: bind objects can not be null.");
            }
            return;
        }

        _selfOpenClosePanel = GetComponent<OpenClosePanel>();
        _selfOpenClosePanel.OnOpenStartEvent += OnPanelOpenStart;
        // Cancel closes the panel directly, with no request sent.
        EventDelegate.Add(cancelBtn.onClick, _selfOpenClosePanel.ClosePanel);
        EventDelegate.Add(sendGangBagBtn.onClick, OnSendGangBagClick);

        GangBagMgr gangBagMgr = GameManager.Instance.GangMgr.GangBagMgr;
        gangBagMgr.OnGangBagDiscountChangeEvent += OnGangBagDiscountChange;
    }

    void OnDestroy()
    {
        if (_selfOpenClosePanel != null)
        {
            _selfOpenClosePanel.OnOpenStartEvent -= OnPanelOpenStart;
        }

        GameManager gameMgr = GameManager.Instance;
        if (gameMgr != null)
        {
            GangBagMgr gangBagMgr = gameMgr.GangMgr.GangBagMgr;
            gangBagMgr.OnGangBagDiscountChangeEvent -= OnGangBagDiscountChange;
        }
    }

    private void OnPanelOpenStart(object param)
    {
        // Throws if the opener passes anything other than a boxed int.
        _bagType = (int)param;
        UpdatePanel(_bagType);
    }

    void UpdatePanel(int bagType)
    {
        GangBagConfig config = ConfigManager.Instance.GangBagConfig.GetConfigById(bagType);
        // An unknown type leaves the labels from the previous open unchanged.
        if (config == null)
        {
            return;
        }

        GangBagMgr gangBagMgr = GameManager.Instance.GangMgr.GangBagMgr;
        vipRequireLabel.text = string.Format( LanUtil.GetLanStr((int)Wordid.TXT_BAGDETAIL_VIP_LV), config.VipLevel);
        // The cost is SoulCost times DiscountNum, rounded: 100 with a DiscountNum of 0.8 shows 80.
        // The confirmation prompt uses the same formula, so both figures agree.
        soulCostLabel.text = string.Format(LanUtil.GetLanStr((int)Wordid.TXT_ANRATE_COST_ID), MathUtil.RoundToInt(config.SoulCost * gangBagMgr.DiscountNum));
        bagCopyCountLabel.text = string.Format( LanUtil.GetLanStr((int)Wordid.TXT_BAGDETAIL_BAG_COUNT), config.BagCopy);
		rewardDescriptionLabel.text = string.Format( LanUtil.GetLanStr((int)Wordid.TXT_BAGDETAIL_REWARD),
			config.AddEnergy, config.ContributionReward, config.ExtraEnergy, config.ExistTime);

        int bagIconId = ConfigManager.Instance.IconConfig.GetIconId(IconSystemId.BigGangBagType, _bagType);
		ResourceConfig resConfig = null;
		// If no resource is found, the sprite keeps its previous atlas and name.
		ResourceConfig.Resource resSetting = ResourceConfig.GetResource(ResourceConfig.ResourceType.Icon, bagIconId, out resConfig);
        if (resSetting != null)
        {
			bagSprite.atlas = resConfig.IconAtlas;
			bagSprite.spriteName = resSetting.iconSprite;
        }
        // A positive difference between BASE_DISCOUNT and ActivityDiscountNum shows the label with
        // that difference times 0.01, so 20 shows 0.2; zero or below hides it.
        int discount = GangBagMgr.BASE_DISCOUNT - gangBagMgr.ActivityDiscountNum;
        if (discount > 0 )
        {
            discountLab.gameObject.SetActive(true);
            discountLab.text = string.Format(LanUtil.GetLanStr((int)Wordid.TXT_SCORER_PLAYER_DISCOUNT), (discount * 0.01f));
        }
        else
        {
            discountLab.gameObject.SetActive(false);
        }
    }

    private void OnSendGangBagClick()
    {
        GangBagConfig config = ConfigManager.Instance.GangBagConfig.GetConfigById(_bagType);
        if (config == null)
        {
            return;
        }

        // Below the needed VIP level only a tip is shown and no confirmation opens.
        if (GangBagMgr.CheckGangBagVipLv(_bagType))
        {
            GangBagMgr gangBagMgr = GameManager.Instance.GangMgr.GangBagMgr;
            AlertMgr.Instance.OpenYesOrNoPanel(string.Format(LanUtil.GetLanStr((int)Wordid.TXT_GANGBAG_POPUP_UP),
                 MathUtil.RoundToInt(config.SoulCost * gangBagMgr.DiscountNum)), OnConfirmGiveGangBag);
        }
        else
        {
			AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr((int)Wordid.TXT_GANGBAG_TIP_NOT_ENOUGH),null);
        }
    }

    void OnConfirmGiveGangBag(bool yesOrNo)
    {
        if (!yesOrNo)
        {
            return;
        }

        GangBagMgr gangBagMgr = GameManager.Instance.GangMgr.GangBagMgr;
        GangBagGiveBagResult result = gangBagMgr.RequestGiveGangBag(_bagType);
        // Only these two results get feedback here; any other result passes silently.
        if (result == GangBagGiveBagResult.AlreadySendBagType)
        {
			AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr((int)Wordid.TXT_GIVE_BAG_ERROR_TYPE));
        }
        else if (result == GangBagGiveBagResult.NotEnoughSoul)
        {
            AlertMgr.Instance.NoticeRechargeSoul();
        }

        // Closes after any confirmed attempt, whatever the result.
        _selfOpenClosePanel.ClosePanel();
    }

    private void OnGangBagDiscountChange()
    {
        if (!_selfOpenClosePanel.IsOpened)
        {
            return;
        }

        UpdatePanel(_bagType);
    }
}
