/*
 * Fills the character info panel each time its OpenClosePanel starts opening. The open argument is
 * the character id. RefreshUI looks up both the player's Character and its CharacterConfig, then
 * sets the name-and-level label, portrait, type icon, growth stars, attribute block and skill
 * buttons. It subscribes to no other event, so a change made while the panel stays open is not
 * reflected until it opens again.
 */
using System.Text;
using UnityEngine;

/// <summary>
/// Class for character info panel
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class CharacterInfoPanel : MonoBehaviour
{
    public PortraitController playerPortrait;                       //角色头像
    public UILabel nameLabel;                                       //角色职业名字和等级
    public CharacterTypeIcon characterType;                         //角色职业
    public GrowthLevelStars growthLevelStars;                       //角色升阶
    public CharacterProperty characterProperty;                     //角色属性
    /// <summary>
    /// Awake expects exactly three entries; only as many buttons as the config has skill
    /// descriptions are shown.
    /// </summary>
    public System.Collections.Generic.List<SkillPreviewButton> skillInfoList;   //角色技能

    OpenClosePanel openClosePanel;      //界面的打开关闭                
    /// <summary>
    /// Set from the open argument; 0 is treated as no character.
    /// </summary>
    int charId;                         //角色ID

    void Awake()
    {

        // Logs only when Global.DEBUG is set and does not stop Awake.
        if (playerPortrait == null ||
            nameLabel == null ||
            characterType == null ||
            growthLevelStars == null ||
            skillInfoList == null ||
            skillInfoList.Count != 3)
        {
            if (Global.DEBUG)
                Debug.LogWarning("CharacterInfoPanel bind error");
        }
        openClosePanel = GetComponent<OpenClosePanel>(); //绑定界面开放关闭
        BindEvent();
    }

    void Start()
    {
    }

    void OnDestroy()
    {
        UnBindEvent();
    }

    //界面打开时
    void OnPanelStartOpen(object param)   
    {
        // A non-int argument throws on unboxing; an id of 0 logs and leaves the previous content
        // on screen.
        charId = (int)param;
        if (charId == 0) 
        {
            Debug.LogWarning("CharacterInfoPanel OnPanelStartOpen charid is 0;"); return;
        }
        RefreshUI();
    }

    void RefreshUI()
    {
        GameManager mgr = Singleton<GameManager>.Instance;
        MainPlayer player = mgr.MainPlayer;
        Character character = player.GetCharacterById(charId);

        ConfigManager cfgMgr = Singleton<ConfigManager>.Instance;
        CharacterConfig fnCfg = cfgMgr.Character.GetConfigById(charId);     //得到角色配置表的角色

        // The shared global builder is cleared first so that the label gets only this text.
        StringBuilder strBulider = Global.defaultStringBuilder;
        strBulider.Clear();
        // The format string takes the localized character name and the player's level from
        // PlayerInfo as its two arguments.
        nameLabel.text = strBulider.AppendFormat( LanUtil.GetLanStr(2450), LanUtil.GetLanStr(fnCfg.Name), player.PlayerInfo.PlayerLevel ).ToString();   //名字

        playerPortrait.SetPortrait(PortraitController.ResourceConfigType.CharacterResourceConfig, ResourceConfig.ResourceType.None, fnCfg.ResourceId, character.Stage, 0, !character.IsUnlocked);   //头像
        characterType.UpdateCharacterTypeInfo(charId);  //角色职业ICON

        growthLevelStars.SetGrowthLevelStar(character.GrowthLevel); //角色升阶显示（升星、UP）

        characterProperty.Refresh(charId);      //角色属性

        // UpdateSkillInfo reads the charId field, so it has to run after OnPanelStartOpen has
        // assigned it.
        UpdateSkillInfo();      //更新技能

    }

    #region bind evevnt function

    void BindEvent()
    {
        openClosePanel.OnOpenStartEvent += OnPanelStartOpen;    //当界面打开时
    }

    void UnBindEvent()
    {
        if (openClosePanel != null)
        {
            openClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
        }
    }
    #endregion

    //刷新角色技能描述
    public void UpdateSkillInfo()
    {
        CharacterConfig cfg = Singleton<ConfigManager>.Instance.Character.GetConfigById(charId);  //得到角色配置表角色
        // Buttons beyond the description count are hidden. For example, with three buttons and two
        // descriptions, buttons 0 and 1 show those descriptions and button 2 is deactivated.
        for (int i = 0; i < skillInfoList.Count; ++i)
        {
            if (i < cfg.SkillDescription.Length)
            {
                skillInfoList[i].gameObject.SetActive(true);    
                skillInfoList[i].UpdateSkillInfo( cfg.SkillDescription[i], charId );     //刷新该职业的角色技能按钮
            }
            else
            {
                skillInfoList[i].gameObject.SetActive( false );
            }
        }
    }
}
