/*
 * Fills one row of the world boss fight ranking from a WorldBossRank record. SetFightSourceInfo
 * stores the record, and FlushRankItem writes the name, damage, buff percentage, score and rank
 * into the labels. It then picks the rank icon and, through SetCharacterIcon, builds the character
 * portrait. The optional widgets are checked for null and skipped when unbound, while the five
 * core labels are written without a check.
 */
using UnityEngine;

public class WorldBossFightSourceItem : MonoBehaviour 
{
	public const string RankNo1 = "ico_ranking_No1";
	public const string RankNo2 = "ico_ranking_No2";
	public const string RankNo3 = "ico_ranking_No3";
		
	public UILabel playerName;
	public UILabel playerLevel;
	public UILabel damage;
	public UILabel buffNum;
	public UILabel source;
	public UILabel ranking;
	
	public UISprite rankingSprite;
	public UISprite characterSprite;
	public UISprite characterLevelSprite;
	public UISprite characterBloder;
		
	/// <summary>
	/// The last record passed in, and the only data FlushRankItem reads; a null record leaves the
	/// row's previous contents on screen.
	/// </summary>
	private WorldBossRank _data;
		
	private void Awake()
	{
		if (playerName == null ||
		    damage == null ||
		    buffNum == null ||
		    source == null ||
		    ranking == null)
		{
			if(Global.DEBUG)
				Debug.Log("WorldBossFightSourcePannl component not bind!");
			return;
		}
	}	
	
	public void SetFightSourceInfo(WorldBossRank data)
	{
		_data = data;
		FlushRankItem();
	}
	
	private void FlushRankItem()
	{
		if(_data == null)
		{
			return;
		}
		
		playerName.text = _data.PlayerName;
		damage.text = _data.Damage.ToString();
		// BuffNum is shown as it is with a percent sign appended, e.g. 15 becomes 15%.
		buffNum.text = string.Format("{0}%", _data.BuffNum);
		source.text = _data.Score.ToString();
		ranking.text = _data.Rank.ToString();
		
		if(rankingSprite != null)
		{
			// Ranks 1 to 3 get a medal sprite; any other rank, including 0 or a negative value,
			// gets an empty sprite name.
			switch (_data.Rank) 
			{
            	case 1:
            		rankingSprite.spriteName = RankNo1;
                	break;
            	case 2:
            		rankingSprite.spriteName = RankNo2;
                	break;
            	case 3:
            		rankingSprite.spriteName = RankNo3;
                	break;
				default :
					rankingSprite.spriteName = string.Empty;
					break;
			}
		}
		
		if(playerLevel != null)
		{
			playerLevel.text = string.Format("等级：{0}", _data.Level);
		}

		// The portrait is drawn only when all three portrait sprites are bound and the record
		// names a positive CharacterId.
		if(characterSprite != null && characterBloder != null && characterLevelSprite != null && _data.CharacterId > 0) 
		{
			
			var mainPlayer = GameManager.Instance.MainPlayer;
			// For the local player, the character's current id, stage and growth come from the
			// main player's own roster rather than from the record. If that character is missing,
			// the method returns before any portrait sprite is touched.
			if(_data.PlayerId == mainPlayer.PlayerInfo.PlayerId)
			{
				var localCharacter = mainPlayer.GetCharacterById(_data.CharacterId);
				if(localCharacter == null)
				{
					if(Global.DEBUG)
						Debug.Log(string.Format("characterid -> {0} is not exists!",_data.CharacterId));
					return;
				}
				
				SetCharacterIcon(localCharacter.Info.CharId,localCharacter.Info.StageLevel,localCharacter.Info.GrowthLevel);
			}
			else
			{
				SetCharacterIcon(_data.CharacterId, _data.StageLevel, _data.GrowthLv);
			}
		}
	}
	
	/// <summary>
	/// Each part resolves its own resource: the head portrait by character id and stage, the border
	/// by stage level and the badge by growth level. When a lookup yields no config, that sprite
	/// keeps its previous atlas and name.
	/// </summary>
	private void SetCharacterIcon(int characterId,int stageLv,int growthLv)
	{
		if(characterSprite != null)
		{
			CharacterResourceConfig config = null;
			CharacterResourceConfig.CharacterResource data = CharacterResourceConfig.GetResource(characterId, stageLv, out config);
	        if (config != null) 
			{
	            characterSprite.atlas = config.HeadPortraitAtlas;
	            characterSprite.spriteName = data.headPortrait;
	        }
		}
		
		if(characterBloder != null)
		{
			//stage border
            ResourceConfig stageConfig = null;
            ResourceConfig.Resource stageData = ResourceConfig.GetResource(ResourceConfig.ResourceType.CharacterStageBorder, stageLv, out stageConfig);
            if (stageConfig != null) {
                characterBloder.atlas = stageConfig.IconAtlas;
                characterBloder.spriteName = stageData.iconSprite;
            }
		}
		
		if(characterLevelSprite != null)
		{
	        // Growth level 0 hides the badge object entirely instead of looking up a sprite.
	        if (growthLv == 0) {
	            characterLevelSprite.gameObject.SetActive(false);
	        } else {
	            characterLevelSprite.gameObject.SetActive(true);

	            //growth level
	            ResourceConfig lvConfig = null;
	            ResourceConfig.Resource lvData = ResourceConfig.GetResource(ResourceConfig.ResourceType.CharacterGrowthLevel, growthLv, out lvConfig);
	            if (lvConfig != null) {
	                characterLevelSprite.atlas = lvConfig.IconAtlas;
	                characterLevelSprite.spriteName = lvData.iconSprite;
	            }
	        }
		}
	}
}
