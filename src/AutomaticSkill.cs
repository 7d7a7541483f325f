/// <summary>
/// Passive skill with no trigger condition: it adds its buffs as soon as it is enabled and removes
/// them when it is disabled.
/// </summary>
public class AutomaticSkill : PassiveSkill
{
	public AutomaticSkill()
	{
		
	}
	
	public AutomaticSkill(int id, bool isAwaysAdd, AffectTarget targetType,
		int descId, int nameId, BuffConfig[][] buffList, float delay, ActiveType enableType)
		: base(id, isAwaysAdd, targetType, descId, nameId, buffList, delay, enableType)
	{
		// The target check only logs in debug builds; other target types are still constructed.
		if(Global.DEBUG)
		{
			if(TargetType != AffectTarget.Self &&
				TargetType != AffectTarget.Teammates &&
				TargetType != AffectTarget.AllEnemies)
			{
				UnityEngine.Debug.LogWarning(string.Format("AutomaticSkill: invalid Target type {0}!", TargetType));
			}
		}
	}
	
	protected AutomaticSkill(AutomaticSkill source) 
		: base(source.Id, source.IsAwaysAdd, source.TargetType, 
		source.DescId, source.NameId, source.BuffList, source.Delay, source.EnableType)
	{
	}
	
	public override PassiveSkill DeepClone()
	{
		return new AutomaticSkill(this);
	}
	
	protected override void OnEnable()
	{
		AddBuff();
	}
	
	protected override void OnDisable()
	{
		RemoveBuff();
	}
	
	public override string GetDesc(int level)
	{	
		return string.Format(LanUtil.GetLanStr(DescId), GetBuffDesc(level));
	}
}
