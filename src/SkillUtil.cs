/// <summary>
/// Builds pooled SkillInstance objects from skill configs and battle-wide camp attributes, releases
/// them back to the pool, and compares skills by slot.
/// </summary>
public class SkillUtil
{
	public static int SortSkill(SkillInstance a, SkillInstance b)
	{
		// Orders by ascending slot and fits List.Sort as a comparison.
		return a.Slot.CompareTo(b.Slot);
	}

	public static SkillInstance CreateInstance(Camp camp, Skill skill)
	{
		var config = Singleton<ConfigManager>.Instance.Skill;
		SkillConfig configById = config.GetConfigById(skill.id);
		if (configById == null)
		{
			// Unknown skill ids give null and take nothing from the pool.
			return null;
		}
		GlobalBattleAttributeInfo globalBattleAttribute = Singleton<GameManager>.Instance.Battle.GetGlobalAttribute(camp);
		float globalSkillEnhanceFactor = GetGloablSkillEnhanceFactor(globalBattleAttribute, configById.Slot);
		// Example: PowerFactor 2, own enhancement 0.1 and global 0.2 give 2 * 1.3 = 2.6.
		float damageFactor = configById.PowerFactor * (1f + skill.enhanceFactor + globalSkillEnhanceFactor);
		if (Global.LOG)
		{
			UnityEngine.Debug.Log(string.Format("Init skill {0}, power: {1}, enhance: {2}, global enhance: {3}!", skill.id, configById.PowerFactor, skill.enhanceFactor, globalSkillEnhanceFactor));
		}
		float skillCDPct = globalBattleAttribute.SkillCDPct;
		// The percentage is scaled by INT_TO_FLOAT_FACTOR; a positive value lengthens the cooldown
		// and a negative one shortens it.
		float cdFactor = 1f + skillCDPct * Global.INT_TO_FLOAT_FACTOR;
		SkillInstance instance = BattleObjectPool.Instance.SkillInstancePool.Get();
		// Init clears any cooldown and mana state left from the pooled object's last use.
		instance.Init(skill.id, configById.Slot, configById.Cost, configById.Cd * cdFactor, damageFactor, configById.AdditionalTenacity);
		return instance;
	}

	public static void ReleaseInstance(SkillInstance skillInstance)
	{
		BattleObjectPool.Instance.SkillInstancePool.Release(skillInstance);
	}

	public static float GetGloablSkillEnhanceFactor(GlobalBattleAttributeInfo globalAttribute, int slot)
	{
		float factor = 0f;
		// Slots other than 1 to 3 get no global bonus.
		switch (slot)
		{
		case 1:
			factor = globalAttribute.Skill1DamagePct;
			break;
		case 2:
			factor = globalAttribute.Skill2DamagePct;
			break;
		case 3:
			factor = globalAttribute.Skill3DamagePct;
			break;
		default:
			break;
		}
		// The same scale as the CD percentage turns the stored integer percentage into a fraction.
		return factor * Global.INT_TO_FLOAT_FACTOR;
	}

	public static PassiveSkillConfig[] GetSkillPassiveSkillList(int skillId)
	{
		SkillConfigs config = Singleton<ConfigManager>.Instance.Skill;
		SkillConfig configById = config.GetConfigById(skillId);
		if (configById == null)
		{
			// Unknown ids give null rather than an empty array.
			return null;
		}
		return configById.PassiveSkill;
	}
}
