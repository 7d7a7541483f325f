/*
 * Wire record of battle-wide bonuses from passive systems: ten ints, written and read in one fixed
 * order. Final mitigation and final damage come first, then skill cooldown, the three per-skill
 * damage values and the four buff and debuff duration values. Each value is in ten-thousandths, so
 * 500 stands for 5% and 10000 for 100%. There are no lists or nested beans, so the record is
 * always exactly ten ints.
 */
using System.IO;

/// <summary>
/// Battle-wide attribute bonuses from passive systems, all in ten-thousandths.
/// </summary>
public class GlobalBattleAttributeInfo : IMessageSerialize {
	/// <summary>
	/// All fields default to 0, which is 0% on this scale; 2500 read into FinalDamagePct stands for
	/// 25%.
	/// </summary>
	private int _finalMitigationPct;
	private int _finalDamagePct;
	private int _skillCDPct;
	private int _skill1DamagePct;
	private int _skill2DamagePct;
	private int _skill3DamagePct;
	private int _casterAffectBuffDurationPct;
	private int _casterAffectDebuffDurationPct;
	private int _acceptorAffectBuffDurationPct;
	private int _acceptorAffectDebuffDurationPct;

	public GlobalBattleAttributeInfo() {
	}

	/// <summary>
	/// The write order here is the wire layout, and Deserialize must read the same ten fields in
	/// exactly this sequence; swapping two lines moves one value into the other's field with no
	/// error.
	/// </summary>
	public void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _finalMitigationPct);
		SerializeUtils.WriteInt(stream, _finalDamagePct);
		SerializeUtils.WriteInt(stream, _skillCDPct);
		SerializeUtils.WriteInt(stream, _skill1DamagePct);
		SerializeUtils.WriteInt(stream, _skill2DamagePct);
		SerializeUtils.WriteInt(stream, _skill3DamagePct);
		SerializeUtils.WriteInt(stream, _casterAffectBuffDurationPct);
		SerializeUtils.WriteInt(stream, _casterAffectDebuffDurationPct);
		SerializeUtils.WriteInt(stream, _acceptorAffectBuffDurationPct);
		SerializeUtils.WriteInt(stream, _acceptorAffectDebuffDurationPct);
	}

	public void Deserialize(Stream stream) {
		_finalMitigationPct = SerializeUtils.ReadInt(stream);
		_finalDamagePct = SerializeUtils.ReadInt(stream);
		_skillCDPct = SerializeUtils.ReadInt(stream);
		_skill1DamagePct = SerializeUtils.ReadInt(stream);
		_skill2DamagePct = SerializeUtils.ReadInt(stream);
		_skill3DamagePct = SerializeUtils.ReadInt(stream);
		_casterAffectBuffDurationPct = SerializeUtils.ReadInt(stream);
		_casterAffectDebuffDurationPct = SerializeUtils.ReadInt(stream);
		_acceptorAffectBuffDurationPct = SerializeUtils.ReadInt(stream);
		_acceptorAffectDebuffDurationPct = SerializeUtils.ReadInt(stream);
	}

	public int FinalMitigationPct {
		get { return _finalMitigationPct; }
		set { _finalMitigationPct = value; }
	}
	public int FinalDamagePct {
		get { return _finalDamagePct; }
		set { _finalDamagePct = value; }
	}
	/// <summary>
	/// SkillCDPct uses the same ten-thousandths scale as the damage fields, so 1000 is 10%.
	/// </summary>
	public int SkillCDPct {
		get { return _skillCDPct; }
		set { _skillCDPct = value; }
	}
	public int Skill1DamagePct {
		get { return _skill1DamagePct; }
		set { _skill1DamagePct = value; }
	}
	public int Skill2DamagePct {
		get { return _skill2DamagePct; }
		set { _skill2DamagePct = value; }
	}
	public int Skill3DamagePct {
		get { return _skill3DamagePct; }
		set { _skill3DamagePct = value; }
	}
	public int CasterAffectBuffDurationPct {
		get { return _casterAffectBuffDurationPct; }
		set { _casterAffectBuffDurationPct = value; }
	}
	public int CasterAffectDebuffDurationPct {
		get { return _casterAffectDebuffDurationPct; }
		set { _casterAffectDebuffDurationPct = value; }
	}
	public int AcceptorAffectBuffDurationPct {
		get { return _acceptorAffectBuffDurationPct; }
		set { _acceptorAffectBuffDurationPct = value; }
	}
	public int AcceptorAffectDebuffDurationPct {
		get { return _acceptorAffectDebuffDurationPct; }
		set { _acceptorAffectDebuffDurationPct = value; }
	}
}
