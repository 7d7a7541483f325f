/*
 * Carries the reward for being worshipped: the worship count, then the health and contribution
 * gained and WorshipSysCanAddMaxHealth, four 32-bit ints in all.
 */
using System.IO;

/// <summary>
/// The reward for being worshipped WorshipedNum times. Id 909279.
/// </summary>
public class ResGangWorshipPrizeMessage : Message {
	/// <summary>
	/// Unlike the worship message, this one has no player id; it starts with the number of times
	/// worshipped.
	/// </summary>
	private int _worshipedNum;
	private int _health;
	private int _contribution;
	private int _worshipSysCanAddMaxHealth;

	public ResGangWorshipPrizeMessage() {
	}

	public override void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _worshipedNum);
		SerializeUtils.WriteInt(stream, _health);
		SerializeUtils.WriteInt(stream, _contribution);
		SerializeUtils.WriteInt(stream, _worshipSysCanAddMaxHealth);
	}

	public override void Deserialize(Stream stream) {
		// All four values are ints, so only their position tells them apart; this read order has
		// to match the write order in Serialize.
		_worshipedNum = SerializeUtils.ReadInt(stream);
		_health = SerializeUtils.ReadInt(stream);
		_contribution = SerializeUtils.ReadInt(stream);
		_worshipSysCanAddMaxHealth = SerializeUtils.ReadInt(stream);
	}

	public int WorshipedNum {
		get { return _worshipedNum; }
		set { _worshipedNum = value; }
	}
	public int Health {
		get { return _health; }
		set { _health = value; }
	}
	public int Contribution {
		get { return _contribution; }
		set { _contribution = value; }
	}
	public int WorshipSysCanAddMaxHealth {
		get { return _worshipSysCanAddMaxHealth; }
		set { _worshipSysCanAddMaxHealth = value; }
	}
	public override int GetId() {
		return 909279;
	}
}
