/*
 * Fills one row of the arena ranking list from the ArenaRankingBean that the list hands to
 * OnSetItemData. A row shows name and VIP level, rank, guild or fallback text, fight power, one
 * head icon per available slot, and the rank rewards. On the local player's own row, the power
 * shown is the lower of the ranking figure and the current total of the player's own characters,
 * and the background uses a different color.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Text;

public class ArenaRankInfoItem  : BaseListItem
{
	public UILabel rankValue;
	public UILabel nameAndVipLab;
	public UILabel fightValue;
	public UILabel gangNameLab;
	public UILabel rankRewardSoulLabel;
	public UILabel rankRewardArenaPointLabel;
	public UISprite backgroundSpr;
	public List<CharacterHeadIcon>  headList = new List<CharacterHeadIcon>();

	void Awake()
	{
		// A missing binding is only logged; the item is not disabled.
		if(rankValue == null
			||nameAndVipLab == null
			||fightValue == null
			||headList == null
			||gangNameLab == null
			|| rankRewardSoulLabel == null
			|| rankRewardArenaPointLabel == null
		    || backgroundSpr == null)
		{
			if(Global.DEBUG)
				Debug.LogError("ArenaRankInfoItem bind error");
			return ;
		}
	}
	
	public override void OnSetItemData(int index, object obj)
	{
		base.OnSetItemData(index, obj);
		// The cast uses as, so data of another type arrives as null.
		InitRankInfo(obj as ArenaRankingBean);
	}
	
	
	private void InitRankInfo(ArenaRankingBean beanInfo)
	{
		StringBuilder stringBuilder = Global.defaultStringBuilder;
		stringBuilder.Clear();
		nameAndVipLab.text = stringBuilder.AppendFormat(LanUtil.GetLanStr(2551), beanInfo.PlayerName,beanInfo.VipLevel).ToString();
        
        stringBuilder.Clear();
		rankValue.text = stringBuilder.AppendFormat(LanUtil.GetLanStr(2503), beanInfo.Rank).ToString();
		List<ArenaFightCharacterInfo> characters = beanInfo.GetFightCharacterInfos();
			
		// A null or empty guild name shows the fallback text instead of the formatted name.
		if(string.IsNullOrEmpty(beanInfo.GangName))
		{		
			gangNameLab.text = LanUtil.GetLanStr(2549);
		}
		else
		{
			stringBuilder.Clear();
			gangNameLab.text = stringBuilder.AppendFormat(LanUtil.GetLanStr(2550), beanInfo.GangName).ToString();
		}
		
		
		int power = ArenaMgr.GetFightAbility(characters);
		if(beanInfo.PlayerId == GameManager.Instance.MainPlayer.PlayerInfo.PlayerId)
		{
			//如果是自己
			float localPower = GetLocalFightPower(beanInfo); 
			// For example, ranking power 5000 and a local sum of 4800.5 gives 4801; a local sum
			// above the ranking figure leaves 5000.
			if(localPower < power)
			{
				power = Mathf.CeilToInt(localPower);
			}
		}
			
		stringBuilder.Clear();
		fightValue.text = stringBuilder.AppendFormat(LanUtil.GetLanStr(2504), power).ToString();
		
		SetCharacterHead(characters);
		SetRankReward(beanInfo.Rank);
		long selfPlayerId = GameManager.Instance.MainPlayer.PlayerInfo.PlayerId;
		// Rows are matched to the local player by PlayerId here, as is the power cap above.
		int colorId = beanInfo.PlayerId == selfPlayerId ? 67 : 66;
		backgroundSpr.color = SceneSingleton<ColorConfig>.Instance.GetColor(colorId);
	}
	
	/// <summary>
	/// Adds up the current FightAbility of each listed character that the main player still owns,
	/// matched by id; ids not found add nothing.
	/// </summary>
	float GetLocalFightPower(ArenaRankingBean beanInfo)
	{
		float fightPower = 0;
		MainPlayer mainPlayer = GameManager.Instance.MainPlayer;
		List<ArenaFightCharacterInfo> charactes = beanInfo.GetFightCharacterInfos();
		for(int i = 0; i < charactes.Count; i++)
		{
			int characterId = charactes[i].CharacterId;
			Character character = mainPlayer.GetCharacterById(characterId);
			if(character != null)
			{
				fightPower += character.FightAbility;
			}
		}
		return fightPower;
	}
	
	
	private void SetRankReward(int rank)
	{
		// A rank with no config entry shows 0 for both rewards.
		ArenaConfig arenaConfig = ConfigManager.Instance.ArenaConfig.GetArenaConfigByRank(rank);
		int soul = 0;
		int arenaPoint = 0;
		if(arenaConfig != null)
		{
			soul = arenaConfig.Soul;
			arenaPoint = arenaConfig.ArenaPoint;
		}
		
		rankRewardSoulLabel.text = string.Format(LanUtil.GetLanStr(2513), soul);
		rankRewardArenaPointLabel.text = string.Format(LanUtil.GetLanStr(2513), arenaPoint);
	}
	
	
	private void SetCharacterHead(List<ArenaFightCharacterInfo> infoList)
	{
		// Icons beyond the character count are hidden, and characters beyond the icon count are
		// not shown.
		for(int i =0; i < headList.Count; i++)
		{
			CharacterHeadIcon head = headList[i];
			bool open = false;
			if(i < infoList.Count)
			{
				ArenaFightCharacterInfo info = infoList[i];
				head.UpdateHead(info.CharacterId, info.CharacterStageLevel, info.GrowthLevel, true);
				open = true;
			}
			head.gameObject.SetActive(open);
		}
	}
}
