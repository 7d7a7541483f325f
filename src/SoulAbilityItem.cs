/*
 * Row for one soul ability of a character. UpdateSoulAbility reads the ability config and the
 * player's record for that ability, then shows the name, description, icon, level, required weapon
 * level and gold cost, and greys the icons when the ability is not yet active. An inactive ability
 * instead shows its activation condition, checked against the character's stage and the level of
 * its first equipment. OnUpSoulAbility uses the ids stored by the last UpdateSoulAbility call and
 * asks the manager whether an upgrade is allowed. It then either requests the upgrade or routes
 * the failure to a notice, a tip or the buy skill point panel.
 */
using UnityEngine;

public class SoulAbilityItem : MonoBehaviour
{
    public UILabel abilityNameLabel;
    public UISprite soulAbilityIcon;
    public UILabel levelLabel;
    public UILabel descripLabel;
    public UILabel weaponLabelDesc;
    public UISprite upgradeBtnBack;
    public GameObject upgradeCost;
    public UILabel needGoldNum;
    public OpenClosePanel buySkillPointPanel;
    private int _charId;
    private int _soulAbilityId;


    void Awake()
    {
        if (soulAbilityIcon == null || levelLabel == null
            || descripLabel == null || needGoldNum == null || upgradeBtnBack == null||buySkillPointPanel == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("SoulAbilityItem bind error!");
            }
            return;
        }
    }

    public void UpdateSoulAbility(int charId, int soulAbilityId, SoulAbilityChange changeType = SoulAbilityChange.None)
    {
        SoulAbilityConfig config = Singleton<ConfigManager>.Instance.SoulAbility.GetConfigById(soulAbilityId);
        // For an unknown id the row keeps its previous contents and stored ids.
        if (config == null)
        {
            return;
        }
        
        SoulAbilityMgr soulMgr = Singleton<GameManager>.Instance.SoulAbilityMgr;
        SoulAbilityInfo info = soulMgr.FindSoulAbilityInfo(charId, soulAbilityId);
        _charId = charId;
        _soulAbilityId = soulAbilityId;
        this.abilityNameLabel.text = LanUtil.GetLanStr(config.Name);
        // With no record yet, the description is built for level 1.
        this.descripLabel.text = SoulAbilityMgr.GetSoulAbilityDesc(_charId, _soulAbilityId, info == null ? 1:info.SoulAbilityLevel);
        ResourceConfig rConfig = null;
        ResourceConfig.Resource resItem = ResourceConfig.GetResource(ResourceConfig.ResourceType.PassiveSkill, config.ID, out rConfig);
        if(resItem != null)
        {
            this.soulAbilityIcon.atlas = rConfig.IconAtlas;
            this.soulAbilityIcon.spriteName = resItem.iconSprite;
        }

        bool isActive = (info != null);
        // A null material restores normal rendering, while the desaturate material greys out both
        // the icon and the button.
        Material desMaterial = isActive ? null : Singleton<UIManager>.Instance.DesaturateMaterial;
        this.soulAbilityIcon.CustomMaterial = desMaterial;
        this.upgradeBtnBack.CustomMaterial = desMaterial;
        
        Character character = Singleton<GameManager>.Instance.MainPlayer.GetCharacterById(_charId);
        System.Collections.Generic.List<Equipment> equipList = character.EquipmentList;
        // Only the first equipment item counts; with no equipment the level is 0.
        int equipLevel = (equipList.Count > 0) ? character.EquipmentList[0].Level : 0;
        int stage = character.Info.StageLevel;
        if (!isActive)
        {
            weaponLabelDesc.text = GetConditionDes(config.ActivateCondition, stage, equipLevel);
            upgradeCost.SetActive(false);
            levelLabel.gameObject.SetActive(false);
        }
        else
        {
            upgradeCost.SetActive(true);
            levelLabel.gameObject.SetActive(true);
            this.levelLabel.text = "Lv." + info.SoulAbilityLevel.ToString();
            // Example: with MaxLevel 1, level 3 needs weapon level 4; otherwise, level 3 with
            // MaxLevel 5 needs 3 × 5 = 15.
            int conditionLevel = (config.MaxLevel == 1) ? info.SoulAbilityLevel + 1 : (info.SoulAbilityLevel * config.MaxLevel);
            string compareStr = string.Empty;
            if (conditionLevel > equipLevel)
            {
                compareStr = string.Format(LanUtil.GetLanStr(132006), conditionLevel);
            }
            else
            {
                compareStr = string.Format(LanUtil.GetLanStr(132007), conditionLevel);
            }
            
            weaponLabelDesc.text = compareStr;
            // The cost grows linearly with level: Cost 100 at level 3 needs 300 gold, shown in red
            // when the player has less.
            int realNeedGold = config.Cost * info.SoulAbilityLevel;
            this.needGoldNum.text = realNeedGold.ToString();
            this.needGoldNum.color = (Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Gold < realNeedGold) ? Color.red : Color.white;
        }
    }

    private static string GetConditionDes(SoulAbilityConfig.ActiveCondition condition, int stage, int equipLevel)
    {
        string des = string.Empty;
        // Example: if the condition needs stage 2 and equipment 30, equipment 35 picks string
        // 132001 whatever the stage, equipment 20 with stage 3 picks 132002, and falling short on
        // both picks 132003.
        if (condition.stage > 0 && condition.equipLevel > 0)
        {
            if (equipLevel >= condition.equipLevel)
            {
                des = string.Format(LanUtil.GetLanStr(132001), condition.stage, condition.equipLevel);
            }
            else if (stage >= condition.stage)
            {
                des = string.Format(LanUtil.GetLanStr(132002), condition.stage, condition.equipLevel);
            }
            else
            {
                des = string.Format(LanUtil.GetLanStr(132003), condition.stage, condition.equipLevel);
            }
        }
        else if (condition.stage > 0)
        {
            des = string.Format(LanUtil.GetLanStr(132004), condition.stage);
        }
        else
        {
            des = string.Format(LanUtil.GetLanStr(132005), condition.equipLevel);
        }

        return des;
    }
    
    public void OnUpSoulAbility()
    {
        SoulAbilityMgr soulMgr = Singleton<GameManager>.Instance.SoulAbilityMgr;
        UpgradeSoulAbilityResult result = soulMgr.CanUpgradeSoulAbility(_charId, _soulAbilityId);
        // Only Successful sends an upgrade request; results other than the five listed here show
        // nothing.
        if (result == UpgradeSoulAbilityResult.Successful)
        {
            soulMgr.ReqUpgradeSoulAbility(_charId, _soulAbilityId);
        }
        else if (result == UpgradeSoulAbilityResult.GoldNotEnough)
        {
            Singleton<AlertMgr>.Instance.NoticeExchangeGold();
        }
        else if (result == UpgradeSoulAbilityResult.SkillPointNotEngough)
        {
            buySkillPointPanel.Open();
        }
        else if (result == UpgradeSoulAbilityResult.WeaponNotEnough)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(2410));
        }
        else if (result == UpgradeSoulAbilityResult.NotActive)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(2409));
        }
    }
}
