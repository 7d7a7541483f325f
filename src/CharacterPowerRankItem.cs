/*
 * Fills one row of the character power ranking list. UpdateRankInfo shows a ranked character's
 * head icon and name, the owning player's name, VIP level, gang, power and the shared award point
 * text, and tints the background when the row belongs to the main player. DefaultRankInfo fills
 * the same row for a character with no ranking entry and puts one placeholder string into every
 * player-specific label. Both methods format text through the shared Global.defaultStringBuilder
 * and clear it before each use.
 */
using UnityEngine;

public class CharacterPowerRankItem : MonoBehaviour
{
	public CharacterHeadIcon headIcon;
	public UILabel characterNameLab;
	public UILabel playerNameLbl;
	public UILabel vipLab;
	public UILabel gangNameLab;
	public UILabel powerLab;
	public UILabel rewardLab;
	public UISprite backgroundSpr;
	
	void Awake()
	{
		// Missing bindings are only reported, and only when Global.DEBUG is set. Either way Awake
		// returns with nothing else to set up, so the row is still used afterwards.
		if(headIcon == null
		   || playerNameLbl == null
		   || vipLab == null
		   || gangNameLab == null
		   || powerLab == null
		   || rewardLab == null)
		{
			if(Global.DEBUG)
				Debug.LogWarning("CharacterPowerRankItem bind error");
			return;
		}
	}
	
	public void UpdateRankInfo(CharacterFightingRankBean characterInfo)
	{
		headIcon.UpdateHead(characterInfo.CharacterId, characterInfo.StageLevel, characterInfo.GrowthLevel, true);
		
		CharacterConfig cfg = Singleton<ConfigManager>.Instance.Character.GetConfigById(characterInfo.CharacterId);
		// Any exception while resolving the localized name is logged with the CharacterId and
		// swallowed, so the gang, player, VIP, power, reward and background below are still
		// filled.
		try
		{
			characterNameLab.text = LanUtil.GetLanStr (cfg.Name);
		}
		catch(System.Exception)
		{
			Debug.LogError("CharacterPowerRankItem not find CharacterId:" + characterInfo.CharacterId);
		}
		
		var sb = Global.defaultStringBuilder;
		sb.Clear();
		
		// gangName
		if(string.IsNullOrEmpty(characterInfo.GangName))
		{
			gangNameLab.text = LanUtil.GetLanStr(6809);
		}
		else
		{
			gangNameLab.text = characterInfo.GangName;
		}
		
		sb.Clear();
		
		// playerName
		playerNameLbl.text = characterInfo.PlayerName;
		
		// vip
		vipLab.text = string.Format( LanUtil.GetLanStr( 6501 ), characterInfo.VipLevel );
		
		sb.Clear();
		
		// card power
		powerLab.text = characterInfo.Fighting.ToString();
		
		sb.Clear();
		
		// reward score
		rewardLab.text = sb.AppendFormat( LanUtil.GetLanStr(2004), Singleton<GameManager>.Instance.CharacterRankMgr.CharacterPowerAwardPoint ).ToString();
		
		long playerId = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerId;
		
		// The row is highlighted only when its PlayerId equals the main player's id, which selects
		// colour 67; all other rows use 66.
		int colorIndex = characterInfo.PlayerId == playerId ? 67 : 66;

		backgroundSpr.color = SceneSingleton<ColorConfig>.Instance.GetColor( colorIndex );
	}
	
	public void DefaultRankInfo(int charId)
	{
		var sb = Global.defaultStringBuilder;

		// Without ranking data the head icon uses stage 0 and the character's default growth level
		// from ExceedGrowthMgr.
		int characterGrowthLev = ExceedGrowthMgr.GetDefaultGrowthLevel (charId);
		headIcon.UpdateHead (charId, 0, characterGrowthLev, true);
		
		CharacterConfig cfg = Singleton<ConfigManager>.Instance.Character.GetConfigById(charId);
		characterNameLab.text = LanUtil.GetLanStr(cfg.Name);
		
		// A single placeholder string fills the player name, VIP, gang and power labels.
		var goId = LanUtil.GetLanStr (6809);
		playerNameLbl.text = goId;
		vipLab.text = goId;
		sb.Clear();
		gangNameLab.text = goId;
		sb.Clear();
		
		powerLab.text = goId;
		
		sb.Clear();
		
		rewardLab.text = sb.AppendFormat( LanUtil.GetLanStr(2004), Singleton<GameManager>.Instance.CharacterRankMgr.CharacterPowerAwardPoint ).ToString();
		
		// Default rows always take colour 66 and never the own-row highlight.
		backgroundSpr.color = SceneSingleton<ColorConfig>.Instance.GetColor( 66 );
	}
}
