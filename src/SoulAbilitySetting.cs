/*
 * Holds one row of skill-point settings keyed by ConfigId: six int values, each a serialized
 * private field behind a get/set property. The class has no parsing or checks of its own, so any
 * int, including zero or a negative, is stored as given.
 */
using System;
using UnityEngine;

[Serializable]
//魂技设置
public class SoulAbilitySetting
{
	[SerializeField]
	private int _configId;
	[SerializeField]
	private int _maxSkillpoint;
	[SerializeField]
	private int _skillpointAutoRecover;
	[SerializeField]
	private int _rechargeSkillpoint;
	[SerializeField]
	private int _rechargeSkillpointCost;
	[SerializeField]
	private int _recoverMaxSkillpoint;

	public int ConfigId
	{
		get { return _configId; }
		set { _configId= value; }
	}

	public int MaxSkillpoint
	{
		get { return _maxSkillpoint; }
		set { _maxSkillpoint= value; }
	}

	public int SkillpointAutoRecover
	{
		get { return _skillpointAutoRecover; }
		set { _skillpointAutoRecover= value; }
	}

	public int RechargeSkillpoint
	{
		get { return _rechargeSkillpoint; }
		set { _rechargeSkillpoint= value; }
	}

	public int RechargeSkillpointCost
	{
		get { return _rechargeSkillpointCost; }
		set { _rechargeSkillpointCost= value; }
	}

	public int RecoverMaxSkillpoint
	{
		get { return _recoverMaxSkillpoint; }
		set { _recoverMaxSkillpoint= value; }
	}
}
