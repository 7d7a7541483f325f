/*
 * Fills one side of the battle prepare screen from a FighterGroup. It sets up to three portraits
 * and three head icons, then a gang label, a leader name-and-level label, a rounded power label
 * and an optional soul skeleton border. Whether the side is the player's or the opponent's is
 * decided by the group's type. Awake only validates bindings and logs in debug builds; it does not
 * stop the other methods from running.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GangBattleGroupShow : MonoBehaviour
{
    public List<PortraitController> portraitList = new List<PortraitController>();
    public List<CharacterHeadIcon> headList = new List<CharacterHeadIcon>();

    public UILabel labelGangName = null;
    public UILabel labelPlayerName = null;
    public UILabel labelFihgtAbility = null;
    public UISprite imgSkeletonBorder = null;

    void Awake()
    {
        if (portraitList.Count != 3 ||
            headList.Count != 3 ||
            labelPlayerName == null ||
            labelGangName == null ||
            labelFihgtAbility == null ||
            imgSkeletonBorder == null)
        {
            if (Global.DEBUG)
                Debug.LogWarning("CharactersShow bind error");
            return;
        }
    }

    public void SetFighterGroup(FighterGroup group)
    {
        // Portraits and heads read the same FighterList, so slot i in both rows shows the same
        // fighter.
        SetCharactersPortrait(group.FighterList);
        SetCharacterHeadIcon(group.FighterList);
        SetCharactersInfo(group);
    }

    void SetCharactersInfo(FighterGroup group)
    {
        // Group power is rounded up, so 5000.1 becomes 5001.
        int fightAbility = Mathf.CeilToInt(group.GetFighterPower());
        GangBattleMgr battleMgr = GameManager.Instance.GangBattleMgr;
        // Only FighterGroupType.Self reads SelfGangBaseInfo through its properties. Every other
        // group type reads the opponent gang info through its lower-case fields.
        bool isSelf = group.GroupType == FighterGroupType.Self;
        string serverName = isSelf ? battleMgr.SelfGangBaseInfo.ServerName : battleMgr.OpponentGangBaseInfo.serverName;
        string gangName = isSelf ? battleMgr.SelfGangBaseInfo.GangName : battleMgr.OpponentGangBaseInfo.gangName;

        labelGangName.text = string.Format(LanUtil.GetLanStr(4543), serverName, gangName);

		// The group name is formatted twice: first through string 3820, and then that result is
		// combined with the group level through string 3829.
		string name = string.Format(LanUtil.GetLanStr(3820), group.GroupName);
		labelPlayerName.text = string.Format(LanUtil.GetLanStr(3829), name, group.GroupLevel);
        
        labelFihgtAbility.text = string.Format(LanUtil.GetLanStr(3830), fightAbility);

        // The border is visible only for a stage above zero. The sprite is replaced only when the
        // config lookup returns a config; otherwise the border stays visible with whatever sprite
        // it had.
        bool hasSoulSeleton = group.SoulSkeletonStage > 0;
        imgSkeletonBorder.gameObject.SetActive(hasSoulSeleton);
        if(hasSoulSeleton)
        {
            ResourceConfig resourceConfig;
            ResourceConfig.Resource resource = ResourceConfig.GetResource(ResourceConfig.ResourceType.SoulSkeletonStage, group.SoulSkeletonStage, out resourceConfig);
            if(resourceConfig != null)
            {
                imgSkeletonBorder.atlas = resourceConfig.IconAtlas;
                imgSkeletonBorder.spriteName = resource.iconSprite;
            }
        }
    }

    void SetCharactersPortrait(List<FighterMin> characters)
    {
        for (int i = 0; i < portraitList.Count; i++)
        {
            PortraitController portraitCtrl = portraitList[i];
            // Portrait slots without a fighter are hidden, so a two-fighter group shows two
            // portraits.
            if (i < characters.Count)
            {
                portraitCtrl.gameObject.SetActive(true);
                FighterMin fighterMin = characters[i];
                int portraitResId = fighterMin.GetPortraitResId();
                portraitCtrl.SetPortrait(PortraitController.ResourceConfigType.CharacterResourceConfig, ResourceConfig.ResourceType.None,
                                            portraitResId, fighterMin.Stage, 0, false);
            }
            else
            {
                portraitCtrl.gameObject.SetActive(false);
            }
        }
    }

    void SetCharacterHeadIcon(List<FighterMin> characters)
    {
        for (int i = 0; i < headList.Count; i++)
        {
            if (i < characters.Count)
            {
                FighterMin fighterMin = characters[i];
                headList[i].UpdateHead(fighterMin.Id, fighterMin.Stage, fighterMin.GrowthLevel, true);
            }
            else
            {
                // Unlike portraits, head slots without a fighter stay visible and switch to the
                // unknown state.
                headList[i].SetUnknowState();
            }
        }
    }
}
