/*
 * Shows one gang support character in a detail panel that opens and closes through OpenClosePanel.
 * When the panel starts opening, the value passed to open is unboxed as a long and UpdatePanel
 * uses it to fill the labels. UpdatePanel fetches the support entry from GangMgr and looks up the
 * character, gang member and soul ability config records. It then writes the head icon, fighting
 * power, six attributes, name and level, skill name, level, description and icon. The click
 * trigger closes the panel.
 */
using UnityEngine;

/// <summary>
/// 帮派协助角色信息面板
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class AssistCharacterDetail : MonoBehaviour 
{
    #region Serialized variables

    public CharacterHeadIcon headIcon;
    public UILabel characterNameAndLevel;
    public UILabel fightPowerLabel;
    public UILabel hpLabel;
    public UILabel attackLabel;
    public UILabel mpLabel;
    public UILabel defenceLabel;
    public UILabel spLabel; 
    public UILabel criticalLabel;
    public UIEventTrigger trigger;
    public UILabel skillNameAndLevel;
    public UILabel skillDescription;
    public UISprite skillIcon;

    #endregion

    /// <summary>
    /// Set in Awake and used later to close the panel and to unsubscribe in OnDestroy; it stays
    /// null if the binding check fails.
    /// </summary>
    public OpenClosePanel _selfOpenClosePanel;

    #region MonoBehaviour 方法

    void Awake()
    {
        // A single missing reference stops Awake before any subscription is made, so the panel
        // then never refreshes on open and the close trigger has no handler.
        if (headIcon == null ||
            characterNameAndLevel == null ||
            fightPowerLabel == null ||
            hpLabel == null ||
            attackLabel == null ||
            mpLabel == null ||
            defenceLabel == null ||
            spLabel == null ||
            criticalLabel == null ||
            trigger == null ||
            skillNameAndLevel == null ||
            skillDescription == null ||
            skillIcon == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("Bind Error: bind objects can not be null.");
            }
            return;
        }

        _selfOpenClosePanel = GetComponent<OpenClosePanel>();
        // This handler is removed again in OnDestroy.
        _selfOpenClosePanel.OnOpenStartEvent += OnStartOpenPanel;
        EventDelegate.Add(trigger.onClick, OnCloseClick);
    }

    void OnDestroy()
    {
        if(_selfOpenClosePanel != null)
        {
            _selfOpenClosePanel.OnOpenStartEvent -= OnStartOpenPanel;
        }
    }

    #endregion

    #region _selfOpenClosePanel 回调

    void OnStartOpenPanel(object param)
    {
        // The open parameter must be a boxed long: a boxed int or any other type throws
        // InvalidCastException when unboxed, and null throws NullReferenceException.
        long characterId = (long) param;
        UpdatePanel(characterId);
    }

    #endregion

    #region UI事件
    void OnCloseClick()
    {
        _selfOpenClosePanel.ClosePanel();
    }
    #endregion

    #region 界面更新
    /// <summary>
    /// 界面更新
    /// </summary>
    /// <param name="playerId"></param>
    void UpdatePanel(long playerId)
    {
        // Every label below is fed by this entry's BaseInfo, Attribute and SoulAbilityInfo.
        GangSupportCharacterInfo gsci = Singleton<GameManager>.Instance.GangMgr.GetGangSupportCharacterInfo(playerId);
        CharacterSyncInfo csi = gsci.BaseInfo;

        // 角色头像
        headIcon.UpdateHead(csi.CharacterId, csi.StageLevel, csi.GrowthLevel, true);

        // 战力
        fightPowerLabel.text = string.Format(LanUtil.GetLanStr(4809), csi.Fighting);

        #region 角色属性-战斗力、生命力等数值效果
        // 角色属性面板上的字符串
        AttributeInfo ai = gsci.Attribute;
        hpLabel.text = string.Format(LanUtil.GetLanStr(256), ai.Hp);
        attackLabel.text = string.Format(LanUtil.GetLanStr(250), ai.Atk);
        mpLabel.text = string.Format(LanUtil.GetLanStr(258), ai.Mp);
        defenceLabel.text = string.Format(LanUtil.GetLanStr(252), ai.Def);
        spLabel.text = string.Format(LanUtil.GetLanStr(260), ai.Sta);
        // Crit is stored as an integer and multiplied by Global.INT_TO_FLOAT_FACTOR before
        // formatting, while the other five attributes are shown as stored.
        criticalLabel.text = string.Format(LanUtil.GetLanStr(254), ai.Crit * Global.INT_TO_FLOAT_FACTOR);
        #endregion

        // 角色名称和等级
        CharacterConfig cc = Singleton<ConfigManager>.Instance.Character.GetConfigById(csi.CharacterId);
        // The level printed after the name comes from the gang member record for gsci.PlayerId,
        // not from the character sync info.
        GangMemberInfo gmi = Singleton<GameManager>.Instance.GangMgr.GetGangMemberInfoByPlayerID(gsci.PlayerId);
        // The shared builder is cleared before each use, and the name line is copied out with
        // ToString before the builder is cleared again for the skill line.
        System.Text.StringBuilder sb = Global.defaultStringBuilder;
        sb.Clear();
        sb.Append(LanUtil.GetLanStr(cc.Name));
        sb.Append(string.Format(LanUtil.GetLanStr(4646), gmi.Level));
        characterNameAndLevel.text = sb.ToString();

        // 技能名字和等级
        SoulAbilityInfo soulAbilityInfo = gsci.SoulAbilityInfo;
        SoulAbilityConfig soulConfig = Singleton<ConfigManager>.Instance.SoulAbility.GetConfigById(soulAbilityInfo.Id);
        sb.Clear();
        sb.Append(LanUtil.GetLanStr(soulConfig.Name));
        // The skill level uses the same level format string as the character name line.
        sb.Append(string.Format(LanUtil.GetLanStr(4646), soulAbilityInfo.SoulAbilityLevel));
        skillNameAndLevel.text = sb.ToString();

        // 技能描述
        skillDescription.text = SoulAbilityMgr.GetSoulAbilityDesc(csi.CharacterId, cc.SupportAbilityId, soulAbilityInfo.SoulAbilityLevel);
        
        #region 技能图标
        ResourceConfig config = null;
        ResourceConfig.Resource res = ResourceConfig.GetResource(ResourceConfig.ResourceType.PassiveSkill, soulConfig.ID, out config);
        // If no resource entry exists for the ability, the icon keeps whatever atlas and sprite it
        // showed before.
        if (res != null)
        {
            skillIcon.atlas = config.IconAtlas;
            skillIcon.spriteName = res.iconSprite;
        }
        #endregion

    }
    #endregion

}
