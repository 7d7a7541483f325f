/*
 * Fills a battle-preparation panel for one fighter group: portraits, per-fighter labels and icons,
 * group name, level, fight power and soul skeleton border. Each per-fighter widget list is walked
 * by index against the group's FighterList. Slots with a fighter are filled and shown, and extra
 * slots are hidden. Fight-power wording and the enemy's set of system types come from
 * BattlePrepareMgr's current SystemType.
 */
using System.Collections.Generic;
using UnityEngine;

public class FighterGroupShow : MonoBehaviour
{
    public List<PortraitController> portraitList; //可以显示1到3个人的情况
    public List<PrepareHeadIcon> headList;
    public List<UILabel> characterNameLabList; //可以显示1到3个人的情况
    public List<UILabel> characterStageLabList;
    public List<GrowthLevelStars> characterGrowthLevelList;
    public List<UISprite> characterRoleGradeList; //角色定位
    public List<UISprite> characterTypeList;

    /// <summary>
    /// Chooses whether the level is merged into nameLabel or written to the separate levelLabel.
    /// </summary>
    public FighterGroupNameLv type;
    public UILabel nameLabel;
    public UILabel fightPowerLabel;
    public UILabel levelLabel;
    public UISprite imgSkeletonBorder;   

    /// <summary>
    /// When set, portraits are loaded by character Id instead of the fighter's portrait resource
    /// id.
    /// </summary>
    public bool isStrip=false;

    void Awake()
    {
        // These checks only log a warning in debug builds; they do not stop later calls from using
        // the missing references.
        if (null == portraitList ||
            null == nameLabel ||
            null == fightPowerLabel)
        {
            if (Global.DEBUG)
            {
                UnityEngine.Debug.LogWarning("CharactersShow bind error");
            }
            return;
        }
        // Separate mode writes levelLabel in SetFighterInfo, so it must be bound in that mode.
        if (type == FighterGroupNameLv.SepareteNameAndLv && null == levelLabel)
        {
            if (Global.DEBUG)
            {
                UnityEngine.Debug.LogWarning("CharactersShow bind error");
            }
            return;
        }
    }

    /// <summary>
    /// Portraits and per-fighter info come from the same FighterList, so both show the same
    /// fighters in the same order.
    /// </summary>
    public void SetFighterGroup(FighterGroup group)
    {
        SetCharactersPortrait(group.FighterList);
        SetCharactersOtherInfo(group.FighterList);
        SetFighterInfo(group);
    }

    /// <summary>
    /// Redraws from the manager's enemy group, which is a live reference.
    /// </summary>
    public void UpdateEnemyGroup()
    {
        FighterGroup enemyGroup = Singleton<GameManager>.Instance.BattlePrepareMgr.EnemyGroup;
        SetFighterGroup(enemyGroup);
    }

    private void SetFighterInfo(FighterGroup group)
    {
        // Power is rounded up, for example 1234.2 shows as 1235.
        int power = (int)Mathf.Ceil(group.GetFighterPower()); ;
		BattleSystemType systemType = Singleton<GameManager>.Instance.BattlePrepareMgr.SystemType;
        // Enemy groups in these five systems use the enemy-power text; every other case, including
        // SoulTrial enemies that EnemyShowSpecState does show, uses the general text.
        if (group.GroupType == FighterGroupType.Enemy && 
            (systemType == BattleSystemType.Mission || 
            systemType == BattleSystemType.MemoryRoad ||
            systemType == BattleSystemType.Unlimit ||
            systemType == BattleSystemType.AdvanceTrial ||
			systemType == BattleSystemType.ActivityInstance))
        {
            fightPowerLabel.text = string.Format(LanUtil.GetLanStr(3838), power); //敌方战力
        }
        else
        {
            fightPowerLabel.text = string.Format(LanUtil.GetLanStr(3830), power); //战斗力；
        }
       
        string name = group.GroupName;
        // Groups of two or more fighters format the group name through text 3820; a single fighter
        // shows the plain name.
        if (group.FighterList.Count > 1)
        {
            name = string.Format(LanUtil.GetLanStr(3820), group.GroupName);
        }
        if (null != imgSkeletonBorder)
        {
            // The border appears only for a stage above 0; the sprite is changed only when a
            // resource config is found, otherwise the previous sprite stays.
            bool showFlag = group.SoulSkeletonStage > 0;
            imgSkeletonBorder.gameObject.SetActive(showFlag);
            if (showFlag)
            {
                ResourceConfig ctrl;
                ResourceConfig.Resource res = ResourceConfig.GetResource(ResourceConfig.ResourceType.SoulSkeletonStage, group.SoulSkeletonStage, out ctrl);
                if (null != ctrl)
                {
                    imgSkeletonBorder.atlas = ctrl.IconAtlas; 
                    imgSkeletonBorder.spriteName = res.iconSprite;
                }
            }            
        }

        if (type == FighterGroupNameLv.MergeToName)
        {
            // A level of 0 or below leaves the name alone in merged mode, while separate mode
            // writes the level even when it is 0.
            if (group.GroupLevel> 0)
            {
                nameLabel.text = string.Format(LanUtil.GetLanStr(3829), name, group.GroupLevel); 
            }
            else
            {
                nameLabel.text = name;
            }
        }
        else
        {
            nameLabel.text = name;
            levelLabel.text = string.Format(LanUtil.GetLanStr(3814),  group.GroupLevel.ToString());
        }
    }


    public void UpdateCurFightPower(FighterGroup group)
    {
        SetFighterInfo(group);
            
    }


    /// <summary>
    /// Shows one portrait per fighter, up to the number of portrait slots, and hides the rest;
    /// fighters beyond the slot count are not shown.
    /// </summary>
    private void SetCharactersPortrait(List<FighterMin> characters)
    {
        for (int i = 0; i < portraitList.Count; i++)
        {
            PortraitController port = portraitList[i];
            if (i < characters.Count)
            {
                port.gameObject.SetActive(true);
                FighterMin character = characters[i];
                int resId = character.GetPortraitResId();
                if (!isStrip)
                {
                    port.SetPortrait(PortraitController.ResourceConfigType.CharacterResourceConfig, ResourceConfig.ResourceType.None, resId, character.Stage);
                }
                else
                {
                    port.SetPortrait(PortraitController.ResourceConfigType.CharacterResourceConfig, ResourceConfig.ResourceType.None, character.Id, character.Stage);
                }
            }
            else
            {
                port.gameObject.SetActive(false);
            }            
        }
    }


    /// <summary>
    /// Each widget list is walked on its own, so the lists may differ in length; every filled slot
    /// looks up the character config again by fighter Id.
    /// </summary>
    private void SetCharactersOtherInfo(List<FighterMin> characters)
    {
        for (int i = 0; i < characterNameLabList.Count; i++)
        {
            if (i < characters.Count)
            {
                FighterMin character = characters[i];
                CharacterConfig config = Singleton<ConfigManager>.Instance.Character.GetConfigById(character.Id);
                characterNameLabList[i].text = LanUtil.GetLanStr(config.Name);
                characterNameLabList[i].gameObject.SetActive(true);
            }
            else
            {
                characterNameLabList[i].gameObject.SetActive(false);
            }
        }


        for (int i = 0; i < characterStageLabList.Count; i++)
        {
            if (i < characters.Count)
            {
                FighterMin character = characters[i];
                characterStageLabList[i].text = string.Format(LanUtil.GetLanStr(2404),character.Stage);
                characterStageLabList[i].gameObject.SetActive(true);
            }
            else
            {
                characterStageLabList[i].gameObject.SetActive(false);
            }
        }

        for (int i = 0; i < characterGrowthLevelList.Count; i++)
        {
            if (i < characters.Count)
            {
                FighterMin character = characters[i];
                characterGrowthLevelList[i].SetGrowthLevelStar(character.GrowthLevel);
                characterGrowthLevelList[i].gameObject.SetActive(true);                
            }
            else
            {
                characterGrowthLevelList[i].gameObject.SetActive(false);
            }
        }


        for (int i = 0; i < characterRoleGradeList.Count; i++)
        {
            if (i < characters.Count)
            {
                FighterMin character = characters[i];
                CharacterConfig config = Singleton<ConfigManager>.Instance.Character.GetConfigById(character.Id);          
                SetRoleGradeSpr(characterRoleGradeList[i], config.RoleGrade);
                characterRoleGradeList[i].gameObject.SetActive(true);
            }
            else
            {
                characterRoleGradeList[i].gameObject.SetActive(false);
            }

        }

        for (int i = 0; i < characterTypeList.Count; i++)
        {
            if (i < characters.Count)
            {
                FighterMin character = characters[i];
                CharacterConfig config = Singleton<ConfigManager>.Instance.Character.GetConfigById(character.Id);
                SetCharacterTypeSpr(characterTypeList[i], config.CharacterType);
                characterTypeList[i].gameObject.SetActive(true);
            }
            else
            {
                characterTypeList[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Leaves the sprite unchanged when no resource exists for the grade.
    /// </summary>
    private static void SetRoleGradeSpr(UISprite spr, int roleGrade)
    {
        ResourceConfig resConfig = null;
        ResourceConfig.Resource res =
            ResourceConfig.GetResource(ResourceConfig.ResourceType.CharacterRoleGradeIco, roleGrade, out resConfig);
        if (res != null)
        {
            spr.atlas = resConfig.IconAtlas;
            spr.spriteName = res.iconSprite;
        }
    }

    /// <summary>
    /// The character type is first mapped to an icon id through the icon config, then resolved to
    /// an atlas and sprite.
    /// </summary>
    private static void SetCharacterTypeSpr(UISprite spr, int type)
    {
        int iconId = Singleton<ConfigManager>.Instance.IconConfig.GetIconId(IconSystemId.CharacterType, type);
        ResourceConfig resConfig = null;
        ResourceConfig.Resource res =
            ResourceConfig.GetResource(ResourceConfig.ResourceType.Icon, iconId, out resConfig);
        if (res != null)
        {
            spr.atlas = resConfig.IconAtlas;
            spr.spriteName = res.iconSprite;
        }
    }

    /// <summary>
    /// Puts every head icon past the fighter count into its unknown state.
    /// </summary>
    private void SetCharacterHeadIcon(List<FighterMin> characters)
    {
        for (int i = 0; i < headList.Count; i++)
        {
            if (i < characters.Count)
            {
                FighterMin character = characters[i];
            }
            else
            {
                headList[i].SetUnknowState();
            }
        }
    }
}
