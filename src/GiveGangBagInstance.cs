/*
 * One card in the give-bag row for a single bag type. GangBagPanel calls SetGangBag with a config
 * id, which fills the cost, copy and time text, discount sprite, box icon and rewards, then runs
 * UpdateSendHint and UpdateVipLimit. Those two also rerun on GangBagMgr's can-send change and
 * VipMgr's privilege change. UpdateSendHint chooses between a remaining-count display with the
 * send button and an already-sent hint, and records the second case in _hasSendGangBag. Clicking
 * send checks that flag and the VIP level, asks for confirmation, then sends the request through
 * GangBagMgr.
 */
using UnityEngine;

public class GiveGangBagInstance : MonoBehaviour
{
    public UILabel vipLabel;
    public UILabel costLabel;
    public UIButton sendBtn;
    public GameObject alreadySendHint;
    public GameObject money;
    public GameObject vipCondition;
	public GameObject buyTimesObj;
	public UILabel buyTimesLab;
	public UILabel receivLab;

	public UISprite boxIcon;
    public UISprite discountSp;

    public UILabel addEnergyLbl;
    public UILabel contributionRewardLbl;
    public UILabel rewardLab;

    /// <summary>
    /// Set by SetGangBag; the event handlers read it, so they act on the type from the last
    /// SetGangBag call.
    /// </summary>
    private int _bagType;
    /// <summary>
    /// True when no give info exists or none remain, and then GiveGangBag only shows a tip.
    /// </summary>
    private bool _hasSendGangBag;

    void Awake()
    {
        if (costLabel == null || sendBtn == null || alreadySendHint == null || money == null || vipCondition == null || vipLabel == null
            || boxIcon == null   || receivLab == null || addEnergyLbl == null || contributionRewardLbl == null || rewardLab == null || discountSp == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("Bind Error: bind objects can not be null.");
            }
            return;
        }

        GameManager gameMgr = GameManager.Instance;
        GangBagMgr gangBagMgr = gameMgr.GangMgr.GangBagMgr;
        gangBagMgr.OnCanSendGangBagChanged += UpdateSendHint;

        VipMgr vipMgr = gameMgr.VipMgr;
        vipMgr.OnVipPrivilegeChangeEvent += UpdateVipLimit;

        EventDelegate.Add(sendBtn.onClick, GiveGangBag);
    }

    void OnDestroy()
    {
        GameManager gameMgr = GameManager.Instance;
        if (gameMgr != null)
        {
            GangBagMgr gangBagMgr = gameMgr.GangMgr.GangBagMgr;
            gangBagMgr.OnCanSendGangBagChanged -= UpdateSendHint;

            VipMgr vipMgr = gameMgr.VipMgr;
            vipMgr.OnVipPrivilegeChangeEvent -= UpdateVipLimit;
        }        
    }

    public void SetGangBag(int type)
    {
        // Stored before the config lookup, so even with an unknown type the later event handlers
        // look up this new type.
        _bagType = type;
        GangBagConfig config = ConfigManager.Instance.GangBagConfig.GetConfigById(_bagType);
        if (config == null)
        {
            // For an unknown type, the labels, icons and hint state from the previous type stay.
            return;
        }

        GangBagMgr gangBagMgr = GameManager.Instance.GangMgr.GangBagMgr;
        // Uses the same rounded SoulCost times DiscountNum as the detail panel and the
        // confirmation prompt.
        costLabel.text = string.Format( LanUtil.GetLanStr((int)Wordid.TXT_COST),MathUtil.RoundToInt(config.SoulCost * gangBagMgr.DiscountNum));
        receivLab.text = string.Format(LanUtil.GetLanStr((int)Wordid.TXT_VICTORY_SHOP_ROB_BAG_INFO),config.BagCopy, config.ExistTime);

		ResourceConfig resConfig = null;
       
        int discount = 0;
        //显示打折信息
        int realDiscount = GangBagMgr.BASE_DISCOUNT - gangBagMgr.ActivityDiscountNum;
        // The discount icon id is the difference times 0.001, truncated, so 2500 looks up 2; a
        // missing resource keeps the previous sprite.
        if (realDiscount  > 0)
        {
            discountSp.gameObject.SetActive(true);
            discount = (int)(realDiscount* 0.001f);
            ResourceConfig.Resource discountResSetting = ResourceConfig.GetResource(ResourceConfig.ResourceType.DiscountIcon, discount ,out resConfig);
            if (discountResSetting != null)
            {
                discountSp.atlas = resConfig.IconAtlas;
                discountSp.spriteName = discountResSetting.iconSprite;
            }
        }
        else
        {
            discountSp.gameObject.SetActive(false);
        }
        int bagIconId = ConfigManager.Instance.IconConfig.GetIconId(IconSystemId.BigGangBagType, _bagType);
		ResourceConfig.Resource resSetting = ResourceConfig.GetResource(ResourceConfig.ResourceType.Icon, bagIconId, out resConfig);
        if (resSetting != null)
        {
			boxIcon.atlas = resConfig.IconAtlas;
			boxIcon.spriteName = resSetting.iconSprite;
        }
      
        UpdateSendHint();
        UpdateVipLimit();  
        addEnergyLbl.text = config.AddEnergy.ToString();
        contributionRewardLbl.text = config.ContributionReward.ToString();
        rewardLab.text = config.ExtraEnergy.ToString();
       
    }

	void UpdateSendHint()
	{
		GangBagMgr gangBagMgr = GameManager.Instance.GangMgr.GangBagMgr;

		GangBagGiveInfo info = gangBagMgr.GetGangBagGiveInfo(_bagType);
		// Missing info counts as zero remaining: the hint is shown and the send button hidden.
		if (info != null && info.LastNum > 0)
		{
			buyTimesObj.SetActive(true);
			buyTimesLab.text = string.Format(LanUtil.GetLanStr((int)Wordid.TXT_BAG_SEND_TIMES),info.LastNum);
			alreadySendHint.SetActive(false);
			_hasSendGangBag = false;
			sendBtn.gameObject.SetActive(true);
		}
		else 
		{
			buyTimesObj.SetActive(false);
			alreadySendHint.SetActive(true);
			_hasSendGangBag = true;
			sendBtn.gameObject.SetActive(false);
		}
	}

    void UpdateVipLimit()
    {
        // Skipped while the card is inactive; nothing redraws it until a later call arrives while
        // it is active.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        // Meeting the VIP level shows the cost; otherwise it shows the level needed from
        // GetGangBagVipLv.
        if (GangBagMgr.CheckGangBagVipLv(_bagType))
        {
            money.SetActive(true);
            vipCondition.SetActive(false);
        }
        else
        {
            money.SetActive(false);
            vipCondition.SetActive(true);
            int vipLv = GangBagMgr.GetGangBagVipLv(_bagType);
            vipLabel.text = string.Format(LanUtil.GetLanStr((int)Wordid.TXT_NEED_V_LEVEL), vipLv);
        }
    }

    void GiveGangBag()
    {
        // Repeats the state that hid the send button, so a click in this state only shows the
        // already-sent tip.
        if (_hasSendGangBag)
        {
            AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr((int)Wordid.TXT_GIVE_BAG_ERROR_TYPE));
            return;
        }
        GangBagConfig config = ConfigManager.Instance.GangBagConfig.GetConfigById(_bagType);
        if (config == null)
        {
            return;
        }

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
        // Unlike the detail panel, nothing closes here; the card changes only when GangBagMgr
        // raises its can-send change.
        if (result == GangBagGiveBagResult.AlreadySendBagType)
        {
			AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr((int)Wordid.TXT_GIVE_BAG_ERROR_TYPE));
        }
        else if (result == GangBagGiveBagResult.NotEnoughSoul)
        {
            AlertMgr.Instance.NoticeRechargeSoul();
        }
    }
    
}
