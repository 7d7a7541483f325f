/*
 * Shows and drives levelling and breaching of a character's weapon. When the attached
 * OpenClosePanel starts opening, the passed character id is stored, or the fighting character's
 * when none is given. UpdateUpgradePanel then rebuilds every label, attribute row, cost and
 * material slot, and UpOneKeyEquipUp enables the one-key button. While open, the panel repeats
 * that refresh on equipment Upgrade or Breach events and on selecting an unlocked character in
 * ShowUnlock mode, and it recolours the cost on gold changes. The upgrade and one-key buttons send
 * requests through EquipMgr and turn failure results into tips or dialogs.
 */
using UnityEngine;
using System.Text;

/// <summary>
/// 装备升级
/// </summary>
public class EquipUpgradePanel : MonoBehaviour {

    public UILabel labUpgradeEquipName;
    public UILabel labNowLevel;
    public UILabel labNextLevel;
    public UILabel labMaxLevelNotice;
    public EquipUpgradeAttribute[] equipAttrArr;
    public UILabel labGrowth;
    public UILabel labUpgradeCost;
    public UILabel labBreachCost;
    public Transform upgradeNeedPanel;
    public Transform breachNeedPanel;
    public UILabel labBreakDesc;
    public ItemIconInfo[] breachNeedItems;
    public Transform breachNeedMoney;
    public UIButton btnUpgrade;
    public UIButton oneKeyUpBtn;
    public UILabel labBtnText;
    public SkillLockState soulAbilitySkill;
    public UILabel noSoulAbilitySkill;
    public UILabel labelNeedLevel;

    private Equipment _curEquipment;
    private EquipmentRankupConfig _curEquipConfig;
    private int _curCharacterId;
    private OpenClosePanel _openClosePanel;

    /// <summary>
    /// Original bottom gradient colour of the next-level label, captured in Awake so
    /// UpdateUpgradePanel can restore it after greying the label out.
    /// </summary>
    private Color nextLevelStartBottomColor;

    void Awake() {
        if(labUpgradeEquipName == null || labNowLevel == null || labNextLevel == null ||
            labMaxLevelNotice == null || labGrowth == null || labUpgradeCost == null ||labBreachCost == null ||
            upgradeNeedPanel == null || breachNeedPanel == null || labBreakDesc == null ||
            btnUpgrade == null || labBtnText == null || soulAbilitySkill == null || noSoulAbilitySkill == null ||
            breachNeedMoney== null || labelNeedLevel==null) {
            if (Global.DEBUG) {
                Debug.LogWarning("EuipUpgradePanel bind error");
            }
            return;
        }
        nextLevelStartBottomColor = labNextLevel.gradientBottom;
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelStartOpen;
        EventDelegate.Add(btnUpgrade.onClick, OnUpgrade);
        EventDelegate.Add(oneKeyUpBtn.onClick, OnOneKeyBtn);
        
        GameManager gm = GameManager.Instance;
        // Equipment, selection and gold events all refresh this panel; each handler returns early
        // while the panel is closed.
        gm.Equipment.OnEquipInfoChangedEvent += OnEquipmentInfoChanged;
        gm.SelectCharacterMgr.SelectCharacterChangedEvent += OnCharacterSelected;
        gm.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;
    }

    void OnDestroy() {

        if (_openClosePanel != null) {
            _openClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
        }
        GameManager gm = GameManager.Instance;
        if (gm != null) {
            gm.Equipment.OnEquipInfoChangedEvent -= OnEquipmentInfoChanged;
            gm.SelectCharacterMgr.SelectCharacterChangedEvent -= OnCharacterSelected;
            gm.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChanged;
        }
    }

    /// <summary>
    /// Indexes into a character's EquipmentList; UpdateUpgradePanel always uses Weapon, slot 0.
    /// </summary>
    private enum EquipSlot {
        Weapon = 0,
        Clothes = 1,
        Jewelry = 2
    }

    /// <summary>
    /// 更新升级面板信息
    /// </summary>
    public void UpdateUpgradePanel(bool isBreach=false)
    {
        // isBreach only reaches soulAbilitySkill.UpdateInfo; the rest of the refresh is the same
        // for upgrade and breach.
        GameManager gm = GameManager.Instance;
        MainPlayer player = gm.MainPlayer;
        Character curCharacterInfo = player.GetCharacterById(_curCharacterId);
        ConfigManager cm = ConfigManager.Instance;

        EquipSlot equipSlot = EquipSlot.Weapon;

        _curEquipment = curCharacterInfo.EquipmentList[(int)equipSlot];
        _curEquipConfig = cm.EquipStage.GetConfigById(_curEquipment.StageId);
        // Without equipment or a stage config the method stops, and the panel keeps whatever it
        // showed before.
        if (_curEquipment == null || _curEquipConfig == null) { return; }

        EquipInfo equipInfo = _curEquipment.Info;
        int curLevel = equipInfo.Level;

        labUpgradeEquipName.text = LanUtil.GetLanStr(_curEquipConfig.Name);
        labUpgradeEquipName.color = SceneSingleton<ColorConfig>.Instance.GetStageColor(equipInfo.Stage);

        labNowLevel.text = string.Format(LanUtil.GetLanStr(2419), curLevel);

        AttributeTypeValue[] attrTypeArr;
        CharacterAttributes.GetAttributeTypeValues(_curEquipConfig.Attributes, out attrTypeArr);

        // The equipment level is capped by the maximum player level from global setting 1, so
        // equipment at that level is treated as fully upgraded.
        int maxLevel = cm.GlobalSetting.GetConfigById(1).MaxPlayerLevel;
        bool isMaxEquipmentLevel = _curEquipment.Level >= maxLevel;
        //升级加成
        for (int i = 0; i < equipAttrArr.Length; ++i) {
            // Rows beyond the equipment's attribute count are left as they were.
            if (i >= attrTypeArr.Length) {
                break;
            }
            EquipUpgradeAttribute attrArrText = equipAttrArr[i];
            attrArrText.UpdateAttribute(_curEquipConfig, attrTypeArr[i], _curEquipment, isMaxEquipmentLevel);
        }
        // Cost of the next level, looked up by the current level.
        int equipCost = cm.EquipUpgrade.GetUpgradeNeededMoney(curLevel);
        labNextLevel.gameObject.SetActive(!isMaxEquipmentLevel);
        labMaxLevelNotice.gameObject.SetActive(isMaxEquipmentLevel);

        bool isMeetMoneyCondition = EquipMgr.IsEquipmentUpgradeMeetMoneyCondition(_curEquipment);
        // Both cost labels get the same colour and text; the branches below show either the breach
        // panel or the upgrade panel, never both.
        labUpgradeCost.color = labBreachCost.color = isMeetMoneyCondition ? Global.UNLOCKED_COLOR : Global.LOCKED_COLOR;
        labUpgradeCost.text = labBreachCost.text = string.Format(LanUtil.GetLanStr(2412), equipCost);

        bool isMeetLevelCondition = EquipMgr.IsEquipmentUpgradeMeetLevelCondition(_curEquipment);
        // If the level condition fails, both gradient ends use the disabled colour. Otherwise the
        // bottom returns to the colour captured in Awake and the top takes the enabled colour.
        labNextLevel.gradientBottom = isMeetLevelCondition ? nextLevelStartBottomColor : SceneSingleton<ColorConfig>.Instance.GetDisabledColor();
        labNextLevel.gradientTop = isMeetLevelCondition ? SceneSingleton<ColorConfig>.Instance.GetEnabledColor() : SceneSingleton<ColorConfig>.Instance.GetDisabledColor();

        StringBuilder strBuilder = Global.defaultStringBuilder;
        EquipmentBreachConfig curEquipmentBreachConfig = cm.EquipBreach.FindConfigById(_curEquipment.StageId);
        // Uses the two-argument overload (stage and growth level), unlike the per-level ratio used
        // in EquipUpgradeAttribute.
        float curGrowthRatio = Equipment.GetGrowthRatio(_curEquipment.Stage, _curEquipment.GrowthLevel);

        // In the breach branch the button reads as breach, the growth line shows the gain the next
        // stage would add, and the material slots replace the upgrade cost panel.
        if (EquipMgr.IsEquipmentNeedBreach(_curEquipment)) {
            labBtnText.text = LanUtil.GetLanStr(2402);

            int nextStageId = EquipmentRankupConfig.GetConfigId(equipInfo.EquipmentId, equipInfo.Stage + 1);
            EquipmentRankupConfig nextEquipmentConfig = cm.EquipStage.FindConfigById(nextStageId);
            strBuilder.Clear();
            if (nextEquipmentConfig != null) {
                //突破会提供成长系数
                float nextGrowthRatio = Equipment.GetGrowthRatio(_curEquipment.Stage + 1, _curEquipment.GrowthLevel) - curGrowthRatio;
                labGrowth.text = strBuilder.AppendFormat(LanUtil.GetLanStr(2440), curGrowthRatio, nextGrowthRatio).ToString();
            } else {
                // With no config for the next stage, only the current ratio is shown.
                labGrowth.text = strBuilder.AppendFormat(LanUtil.GetLanStr(2441), curGrowthRatio).ToString();
            }

            //突破材料
            int idx = 0;
            // Fills one icon slot per required item, then hides the remaining slots;
            // breachNeedItems must have at least as many slots as the config lists items.
            for (int len = curEquipmentBreachConfig.BreachItem.Length; idx < len; ++idx) {
                ItemIconInfo iconInfo = breachNeedItems[idx];
                ItemNeed itemNeed = curEquipmentBreachConfig.BreachItem[idx];
                iconInfo.Type = ItemIconType.HasNum;
                iconInfo.TipsType = ItemTipsType.DetailTips;
                iconInfo.SetItemEx(itemNeed.id, itemNeed.count);
                iconInfo.gameObject.SetActive(true);
            }
            for (int len = breachNeedItems.Length; idx < len; ++idx) {
                breachNeedItems[idx].gameObject.SetActive(false);
            }

            labBreakDesc.text = string.Format(LanUtil.GetLanStr(2401), curEquipmentBreachConfig.BreachLevel);

            upgradeNeedPanel.gameObject.SetActive(false);
            breachNeedPanel.gameObject.SetActive(true);
            // breachNeedMoney appears only when the level-up cost is positive.
            breachNeedMoney.gameObject.SetActive((equipCost > 0));

            strBuilder.Clear();
            // Both branches label the next level as current + 1, with different text ids for
            // breach and upgrade.
            labNextLevel.text = strBuilder.AppendFormat(LanUtil.GetLanStr(2445), curLevel+1).ToString();

        } else {
            strBuilder.Clear();
            labGrowth.text = strBuilder.AppendFormat(LanUtil.GetLanStr(2441), curGrowthRatio).ToString();
            labBtnText.text = LanUtil.GetLanStr(2403);

            // At max level the cost panel is hidden whatever the cost.
            if(isMaxEquipmentLevel){
                upgradeNeedPanel.gameObject.SetActive(false);    
            }else{
                upgradeNeedPanel.gameObject.SetActive((equipCost > 0)); 
            }
            breachNeedPanel.gameObject.SetActive(false);

            strBuilder.Clear();
            labNextLevel.text = strBuilder.AppendFormat(LanUtil.GetLanStr(2444), curLevel+1).ToString();
        }
		//显示玩家需求等级
		//升级后的级别
		int upLevel = curLevel + 1;
        // Text id 129528 is used when the player already reaches the next equipment level, and
        // 129527 otherwise; both show the same upLevel.
        int playerLevel = player.PlayerInfo.PlayerLevel;
		if(playerLevel >= upLevel) 
		{
			//变白
			labelNeedLevel.text =string.Format(LanUtil.GetLanStr(129528), upLevel);
		}else{
			//红色
			labelNeedLevel.text =string.Format(LanUtil.GetLanStr(129527), upLevel); 
		}

        // The soul ability skill and the needed-level line are shown only while a breach config
        // exists and the equipment is below max level; otherwise the placeholder label takes their
        // place.
        if (curEquipmentBreachConfig != null && !isMaxEquipmentLevel) {
            noSoulAbilitySkill.gameObject.SetActive(false);
            soulAbilitySkill.gameObject.SetActive(true);
            soulAbilitySkill.UpdateInfo(curEquipmentBreachConfig, _curEquipment.Level, isBreach);
            labelNeedLevel.gameObject.SetActive(true);
        } else {
            noSoulAbilitySkill.gameObject.SetActive(true);
            soulAbilitySkill.gameObject.SetActive(false);
            labelNeedLevel.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 升级按钮
    /// </summary>
    private void OnUpgrade() {
        // Success needs no message here. The three listed failures map to a tip or to the gold
        // exchange prompt, and any other result shows nothing.
        EquipUpgradeResult result = Singleton<GameManager>.Instance.Equipment.ReqEquipLevelUp(_curCharacterId, _curEquipment);
        if (result == EquipUpgradeResult.Success) { return; }
        AlertMgr alertMgr = Singleton<AlertMgr>.Instance;
        switch (result) {
            case EquipUpgradeResult.ItemNotEnough:
                alertMgr.OpenSimpleTips(LanUtil.GetLanStr(2413));
                break;
            case EquipUpgradeResult.MoneyNotEnough:
                alertMgr.NoticeExchangeGold();
                break;
            case EquipUpgradeResult.LevelNotPermit:
                alertMgr.OpenSimpleTips(LanUtil.GetLanStr(2414));
                break;
        }
    }
    
    /// <summary>
    /// 一键升阶
    /// </summary>
    private void OnAllUpBtn() {

        GameManager gm = GameManager.Instance;
        EquipMgr equipmngr = gm.Equipment;
        bool isAllEquipMixLvMeetBreachCondition = equipmngr.CanOneKeyUpToBreach;
        if(!gm.MonthCardMgr.IsUsedFreePrivilegeCard){
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(129394));
            gm.MonthCardMgr.ReqGetFreePrivilegeCard();
            return;
        }
        if (!isAllEquipMixLvMeetBreachCondition) {
			Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(LanUtil.GetLanStr(129377), OnOpenRecharge);
        } else {
            int allCost = equipmngr.GetAllEquipUpMoney();
            if (allCost == 0)//当月中有需要升阶的装备,但所以装备不满足金币的条件
            {
                Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(129389));
                return;
            }
            if (allCost > gm.MainPlayer.PlayerInfo.Gold) {
                Singleton<AlertMgr>.Instance.OpenSimpleTips(string.Format(LanUtil.GetLanStr(129386), allCost));
            } else {
                Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(string.Format(LanUtil.GetLanStr(129390), allCost), OnConfirmUpAllEquip);
            }
        }
    }

    /// <summary>
    /// 确认一键升阶
    /// </summary>
    /// <param name="yesOrNo"></param>
    private void OnConfirmUpAllEquip(bool yesOrNo) {
        if (yesOrNo) {
            GameManager.Instance.Equipment.UpAllEquipToBreach();
        }
    }

    /// <summary>
    /// 打开充值面板
    /// </summary>
    /// <param name="yesOrNo"></param>
    private void OnOpenRecharge(bool yesOrNo){
        // Declining the dialog does nothing; accepting opens the recharge view for the privilege
        // month card's commodity.
        if (!yesOrNo)
        {
            return;
        }
  		int commodityId = GameManager.Instance.MonthCardMgr.GetMonthCard (MonthCard.MonthCardType.Privilege).CommodityId;
		Singleton<AlertMgr>.Instance.OpenRechargeSoul(commodityId);
    }
    
    /// <summary>
    /// 一键升级按钮
    /// </summary>
    private void OnOneKeyBtn() {
        GameManager gm = GameManager.Instance;
        // Until the free privilege card is marked used, a press only requests that card and stops;
        // the one-key upgrade runs on a later press.
        if(!gm.MonthCardMgr.IsUsedFreePrivilegeCard){
            gm.MonthCardMgr.ReqGetFreePrivilegeCard();
            return;
        }
        // Only MoneyNotEnough and NoPrivilegeCard give feedback; the latter offers to open
        // recharge through OnOpenRecharge.
        EquipUpgradeResult equipUpResult = Singleton<GameManager>.Instance.Equipment.UpOneEquipToBreach(_curCharacterId,_curEquipment);
        if(equipUpResult == EquipUpgradeResult.MoneyNotEnough){
            Singleton<AlertMgr>.Instance.NoticeExchangeGold();
        } else if (equipUpResult == EquipUpgradeResult.NoPrivilegeCard){
			Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(LanUtil.GetLanStr(129377),OnOpenRecharge);
         }
    }

    /// <summary>
    /// 更新升级按钮的内容
    /// </summary>
    private void OnEquipmentInfoChanged(int characterId, Equipment equip, EquipmentAttributeType type) {
        // The characterId and equip arguments are not read; the refresh uses the stored
        // character's weapon.
        if (!_openClosePanel.IsOpened) { return; }
        if (type == EquipmentAttributeType.Upgrade || type == EquipmentAttributeType.Breach) {
            bool isBreach = type == EquipmentAttributeType.Breach;
            UpdateUpgradePanel(isBreach);
            UpOneKeyEquipUp();
        }
    }

    private void OnCharacterSelected(int charId, SelectState state) {
        if (!_openClosePanel.IsOpened) { return; }
        // Reacts only to selections made in ShowUnlock mode, only to Select, and only for unlocked
        // characters, so selector activity from other screens cannot switch the panel.
        if (GameManager.Instance.SelectCharacterMgr.ShowType != SelectCharacterShowType.ShowUnlock)
        {
            return;
        }
        if (state != SelectState.Select)
        {
            return;
        }
		Character temCharacterInfo = GameManager.Instance.MainPlayer.GetCharacterById(charId);
		if (!temCharacterInfo.IsUnlocked)
		{
			return;
        }
        _curCharacterId = charId;
        UpdateUpgradePanel(false);
        UpOneKeyEquipUp();
    }

    /// <summary>
    /// 更新一键升阶按钮状态
    /// </summary>
    private void UpOneKeyEquipUp() {
        // Enabled when EquipMgr.CanUpToBreach accepts the current weapon.
        oneKeyUpBtn.isEnabled = Singleton<GameManager>.Instance.Equipment.CanUpToBreach(_curEquipment);
    }

    void OnPanelStartOpen(object param) {
        int charId = -1;
        // A null param, or one that converts to -1, falls back to the character currently fighting
        // in Mission; a boxed 5 selects character 5.
        if (param != null) {
            charId = System.Convert.ToInt32(param);
        }
        if (charId == -1) {
            charId = GameManager.Instance.Mission.FightingCharacter;
        }
        _curCharacterId = charId;
        UpdateUpgradePanel(false);
        UpOneKeyEquipUp();
    }
	
    private void OnPlayerAttributeChanged(PlayerAttributeType type, int value) {

        if (!_openClosePanel.IsOpened) { return; }

        // Only gold changes matter here. This check compares gold with the next-level cost
        // directly, instead of going through EquipMgr as UpdateUpgradePanel does.
        if (type != PlayerAttributeType.Gold) { return; }

        EquipInfo equipInfo = _curEquipment.Info;
        int curLevel = equipInfo.Level;
        int equipCost = Singleton<ConfigManager>.Instance.EquipUpgrade.GetUpgradeNeededMoney(curLevel);

        bool isMeetMoneyCondition = GameManager.Instance.MainPlayer.PlayerInfo.Gold >= equipCost;
        labUpgradeCost.color = labBreachCost.color = isMeetMoneyCondition ? Global.UNLOCKED_COLOR : Global.LOCKED_COLOR;
        labUpgradeCost.text = labBreachCost.text = string.Format(LanUtil.GetLanStr(2412), equipCost);

    }

}
