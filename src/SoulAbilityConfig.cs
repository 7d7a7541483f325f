/*
 * Holds one soul ability row keyed by ID, with numeric fields plus an activation condition made of
 * a stage and an equip level.
 */
using System;
using UnityEngine;

[Serializable]
//魂技表
public class SoulAbilityConfig
{
	[SerializeField]
	private int _iD;
	[SerializeField]
	private int _name;
	[SerializeField]
	private int _maxLevel;
	[SerializeField]
	private int _cost;
	[SerializeField]
	private int _effectType;
	[SerializeField]
	private int _effectId;
	[SerializeField]
	private ActiveCondition _activateCondition;
	[SerializeField]
	private int _desc;
	[SerializeField]
	private int _needSkillpoint;
	[SerializeField]
	private int _fightAbility;
	
	/// <summary>
	/// A value type, so ActivateCondition hands back a copy. To change stage or equipLevel, edit a
	/// local copy and assign it back through the property.
	/// </summary>
	[Serializable]
	public struct ActiveCondition
	{
		public int stage;
		public int equipLevel;
	}	

	public int ID
	{
		get { return _iD; }
		set { _iD= value; }
	}

	public int Name
	{
		get { return _name; }
		set { _name= value; }
	}

	public int MaxLevel
	{
		get { return _maxLevel; }
		set { _maxLevel= value; }
	}

	public int Cost
	{
		get { return _cost; }
		set { _cost= value; }
	}

	public int EffectType
	{
		get { return _effectType; }
		set { _effectType= value; }
	}

	public int EffectId
	{
		get { return _effectId; }
		set { _effectId= value; }
	}

	public ActiveCondition ActivateCondition
	{
		get { return _activateCondition; }
		set { _activateCondition= value; }
	}

	public int Desc
	{
		get { return _desc; }
		set { _desc= value; }
	}

	public int NeedSkillpoint
	{
		get { return _needSkillpoint; }
		set { _needSkillpoint= value; }
	}

	public int FightAbility
	{
		get { return _fightAbility; }
		set { _fightAbility= value; }
	}
	
	/// <summary>
	/// Replaces the whole condition with the struct that ConfigLoader.ParseStruct builds from the
	/// text.
	/// </summary>
	public void ParseActivateCondition(string txt)
	{
		_activateCondition = ConfigLoader.ParseStruct<ActiveCondition>(txt);
	}

}
