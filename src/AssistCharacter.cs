/*
 * Models the characters that can be brought into a fight as assistants and the per-battle-system
 * list of the ones picked. Two kinds feed it: one of the main player's own characters, read live
 * from the main player, and a guild member's support character, read by player id from the guild
 * manager. Each copies its source's final stats scaled by the global support scale into a small
 * attribute set when built and on each UpdateAttribute call. SystemAssistFightCharacter holds up
 * to two picks for one battle system and prunes them when the fighting character or guild state
 * changes. CacheAssistFightCharacter is the JSON shape used to persist a player's own picks.
 */
using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;

/// <summary>
/// Base for both assistant kinds; its defaults (zero stats, null soul ability, no gold cost, empty
/// refresh) are what a subclass returns for anything it does not override.
/// </summary>
public class AssistCharacter
{
	protected int _characterId;
	protected long _playerId;
	/// <summary>
	/// Scaled stat copy shared by both subclasses; it is cleared and refilled by UpdateAttribute,
	/// so it stays all zero whenever the source record cannot be found.
	/// </summary>
	protected CharacterAttributesMin _attribute;
	/// <summary>
	/// Written by the manager's sort pass each time the selection changes, so it is only as current
	/// as the last sort.
	/// </summary>
	protected AssistFightState _assistState;

	public int CharacterId { get { return _characterId; } }
	public long PlayerId { get { return _playerId; } }
	public CharacterAttributesMin Attribute { get { return _attribute; } }

	public AssistFightState AssistState
	{
		get { return _assistState; }
		set { _assistState = value; }   
	}

	public virtual float GetFightPower()
	{
		return 0;
	}

	public virtual SoulAbilityInfo GetAssistSoulAbilityInfo()
	{
		return null;
	}

	public virtual int GetStage()
	{
		return 0;
	}

	public virtual int GetGrowthLevel()
	{
		return 0;
	}
	

	public virtual int GetLv()
	{
		return 0;
	}

	public virtual int GetAssistGold()
	{
		return 0;
	}

	public virtual void UpdateAttribute()
	{

	}
}

public class SelfAssistCharacter : AssistCharacter
{
	public SelfAssistCharacter(int charId)
	{
		_characterId = charId;
		// Stamping the main player's id is what lets the manager tell own assistants from guild
		// ones by comparing PlayerId.
		_playerId = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerId;
		_attribute = new CharacterAttributesMin();
		// Filling the attributes here means a new assistant carries usable stats before any
		// attribute-change event arrives.
		UpdateAttribute();
	}

	public override float GetFightPower()
	{
		// Read live on each call rather than cached, so sorting and power totals follow the
		// character's current fight ability.
		Character character = Singleton<GameManager>.Instance.MainPlayer.GetCharacterById(_characterId);
		return character.FightAbility;
	}

	public override SoulAbilityInfo GetAssistSoulAbilityInfo()
	{
		CharacterConfig characterConfig = Singleton<ConfigManager>.Instance.Character.GetConfigById(_characterId);
		// The soul ability is looked up by the character id together with the support ability id
		// from that character's config.
		return Singleton<GameManager>.Instance.SoulAbilityMgr.GetSoulAbilityInfo(_characterId, characterConfig.SupportAbilityId);
	}

	public override int GetStage()
	{
		Character character = Singleton<GameManager>.Instance.MainPlayer.GetCharacterById(_characterId);
		return character.Stage;
	}

	public override int GetGrowthLevel()
	{
		Character character = Singleton<GameManager>.Instance.MainPlayer.GetCharacterById(_characterId);
		return character.GrowthLevel;
	}

	public override int GetLv()
	{
		// Returns the player's level, not the character's, so every own assistant reports the same
		// level.
		return Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerLevel;
	}

	public override void UpdateAttribute()
	{
		// Clearing before the lookup makes a missing character leave zero stats instead of stale
		// ones.
		_attribute.Clear();
		Character character = Singleton<GameManager>.Instance.MainPlayer.GetCharacterById(_characterId);
		if (character == null)
		{
			return;
		}
		CharacterAttributes fdAttr = character.FinalAttributes;
		// Each stat is multiplied by the same scale, e.g. hp 1000 with a scale of 0.2 gives 200.
		float assistScale = AssistCharacterMgr.SupportScale;
		_attribute.hp = fdAttr.hp * assistScale;
		_attribute.sta = fdAttr.sta * assistScale;
		_attribute.atk = fdAttr.atk * assistScale;
		_attribute.def = fdAttr.def * assistScale;
		_attribute.crit = fdAttr.crit * assistScale;
	}
}

public class GangAssistCharacter : AssistCharacter
{
	public GangAssistCharacter(long playerId, int charId)
	{
		_playerId = playerId;
		_characterId = charId;
		_attribute = new CharacterAttributesMin();
		UpdateAttribute();
	}

	public override float GetFightPower()
	{
		// Guild data is keyed by the supporting player's id, so each guild member contributes at
		// most one assistant; a missing record yields zero here and in the other getters.
		GangSupportCharacterInfo gangSCharInfo = Singleton<GameManager>.Instance.GangMgr.GetGangSupportCharacterInfo(_playerId);
		if (gangSCharInfo == null)
		{
			return 0;
		}
		return gangSCharInfo.BaseInfo.Fighting;
	}

	public override SoulAbilityInfo GetAssistSoulAbilityInfo()
	{
		GangSupportCharacterInfo gangSCharInfo = Singleton<GameManager>.Instance.GangMgr.GetGangSupportCharacterInfo(_playerId);
		if (gangSCharInfo == null)
		{
			return null;
		}
		return gangSCharInfo.SoulAbilityInfo;
	}

	public override int GetLv()
	{
		GangMemberInfo GM = Singleton<GameManager>.Instance.GangMgr.GetGangMemberInfoByPlayerID(_playerId);
		if (GM == null)
		{
			return 0;
		}
		return GM.Level;
	}

	public override int GetStage()
	{
		GangSupportCharacterInfo gangSCharInfo = Singleton<GameManager>.Instance.GangMgr.GetGangSupportCharacterInfo(_playerId);
		if (gangSCharInfo == null)
		{
			return 0;
		}
		return gangSCharInfo.BaseInfo.StageLevel;
	}

	public override int GetGrowthLevel()
	{
		GangSupportCharacterInfo gangSCharInfo = Singleton<GameManager>.Instance.GangMgr.GetGangSupportCharacterInfo(_playerId);
		if (gangSCharInfo == null)
		{
			return 0;
		}
		return gangSCharInfo.BaseInfo.GrowthLevel;
	}

	public override int GetAssistGold()
	{
		// Only guild assistants cost gold, derived from their current fight power; own characters
		// keep the base cost of zero.
		return AssistCharacterMgr.CalcuAssitGoldCost(GetFightPower());
	}

	public override void UpdateAttribute()
	{
		_attribute.Clear();
		GangSupportCharacterInfo gangSCharInfo = Singleton<GameManager>.Instance.GangMgr.GetGangSupportCharacterInfo(_playerId);
		if (gangSCharInfo == null)
		{
			return;
		}
		float assistScale = AssistCharacterMgr.SupportScale;
		// Same scaling as the own-character case, but read from the guild's attribute record.
		AttributeInfo fdAttr = gangSCharInfo.Attribute;
		_attribute.hp = fdAttr.Hp * assistScale;
		_attribute.sta = fdAttr.Sta * assistScale;
		_attribute.atk = fdAttr.Atk * assistScale;
		_attribute.def = fdAttr.Def * assistScale;
		_attribute.crit = fdAttr.Crit * assistScale;
	}
}

public class SystemAssistFightCharacter
{
	private BattleSystemType _systemType;
	private bool _isFightCharacterChange;
	private List<AssistCharacter> _fighterList;

	public SystemAssistFightCharacter(BattleSystemType systemType)
	{
		_systemType = systemType;
		_fighterList = new List<AssistCharacter>();
		_isFightCharacterChange = false;
	}

	public BattleSystemType SystemType
	{
		get { return _systemType; }
		set { _systemType = value; }
	}

	public bool IsFightCharacterChange
	{
		get { return _isFightCharacterChange; }
		set { _isFightCharacterChange = value; }
	}

	public List<AssistCharacter> FighterList
	{
		get { return _fighterList; }
	}

	/// <summary>
	/// Walks from the end and removes only the first entry found with that character id, returning
	/// true if one was dropped; walking backwards keeps indices of unvisited entries valid after
	/// RemoveAt.
	/// </summary>
	private bool FilterAssistFightCharacter(int fightCharacterId)
	{
		int count = _fighterList.Count;
		while (count > 0)
		{
			AssistCharacter supportor = _fighterList[--count];
			if (supportor.CharacterId == fightCharacterId)
			{
				_fighterList.RemoveAt(count);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Drops every guild entry when the player has no guild, or, with a guild, those whose
	/// supporting player the guild manager reports as used; own entries are kept. Returns whether
	/// anything was removed.
	/// </summary>
	public bool FilterGangAssistFightCharacter()
	{
		GangManager gangMgr = Singleton<GameManager>.Instance.GangMgr;
		bool hasGang = gangMgr.HasGang;
		long mainPlayerId = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerId;
		bool hasChange = false;
		int count = _fighterList.Count;
		while (count > 0)
		{
			AssistCharacter supportor = _fighterList[--count];
			if (supportor.PlayerId != mainPlayerId)
			{
				if (hasGang)
				{
					if (gangMgr.IsUsedSupportPlayer(supportor.PlayerId))
					{
						_fighterList.RemoveAt(count);
						hasChange = true;
					}
				}
				else
				{
					_fighterList.RemoveAt(count);
					hasChange = true;
				}
			}
		}
		return hasChange;
	}

	public void ClearFighterList()
	{
		_fighterList.Clear();
	}

	public void AddCharacter(AssistCharacter character)
	{
		// The list holds at most two; adding a third drops the oldest, e.g. [A, B] plus C becomes
		// [B, C].
		if (_fighterList.Count == 2)
		{
			_fighterList.RemoveAt(0);
		}
		_fighterList.Add(character);
	}

	public void DelCharacter(AssistCharacter character)
	{
		if (_fighterList.Count > 0)
		{
			// Removes the first occurrence only.
			_fighterList.Remove(character);
		}
	}

	public void RefreshCurFighters(int fightCharacterId)
	{
		_isFightCharacterChange = false;
		// The single | makes both filters run even when the first one already removed an entry.
		if (FilterAssistFightCharacter(fightCharacterId) |
		    FilterGangAssistFightCharacter())
		{
			_isFightCharacterChange = true;
		}
	}
}

/// <summary>
/// Serialized form of one player's own picks: battle system type mapped to the character ids chosen
/// for it.
/// </summary>
public class CacheAssistFightCharacter
{
	public long playerId;
	public Dictionary<BattleSystemType, List<int>> assistFightCharacterDic =
		new Dictionary<BattleSystemType, List<int>>();
}
