using System;

/// <summary>
/// Serializable pairing of a day number and a draw type.
/// </summary>
[Serializable]
public struct LimitArenaRules
{
	public int day; //天数
	public int type; //抽取类型
}
