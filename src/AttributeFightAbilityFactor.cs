using System;

/// <summary>
/// 4大类型战斗力的系数
/// </summary>
[Serializable]
public struct AttributeFightAbilityFactor
{
	/// <summary>
	/// 攻击
	/// </summary>
	public float atk;

	/// <summary>
	/// 暴击
	/// </summary>
	public float crit;

	/// <summary>
	/// 防御
	/// </summary>
	public float def;

	/// <summary>
	/// 血量
	/// </summary>
	public float hp;

	/// <summary>
	/// 体力(defence会用到)
	/// </summary>
	public float sta;
}
