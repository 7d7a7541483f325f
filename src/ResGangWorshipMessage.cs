/*
 * Carries the reward for worshipping a member: that member's 64-bit id, then the health and money
 * gained and WorshipSysCanAddMaxHealth, each a 32-bit int.
 */
using System.IO;

/// <summary>
/// The reward for worshipping the member WorshipPlayerId. Id 909278.
/// </summary>
public class ResGangWorshipMessage : Message {
	private long _worshipPlayerId;
	/// <summary>
	/// Health, money and WorshipSysCanAddMaxHealth are all ints placed only by position on the
	/// wire, so Serialize and Deserialize must list them in the same order.
	/// </summary>
	private int _health;
	private int _money;
	private int _worshipSysCanAddMaxHealth;

	public ResGangWorshipMessage() {
	}

	public override void Serialize(Stream stream) {
		SerializeUtils.WriteLong(stream, _worshipPlayerId);
		SerializeUtils.WriteInt(stream, _health);
		SerializeUtils.WriteInt(stream, _money);
		SerializeUtils.WriteInt(stream, _worshipSysCanAddMaxHealth);
	}

	public override void Deserialize(Stream stream) {
		_worshipPlayerId = SerializeUtils.ReadLong(stream);
		_health = SerializeUtils.ReadInt(stream);
		_money = SerializeUtils.ReadInt(stream);
		_worshipSysCanAddMaxHealth = SerializeUtils.ReadInt(stream);
	}

	public long WorshipPlayerId {
		get { return _worshipPlayerId; }
		set { _worshipPlayerId = value; }
	}
	public int Health {
		get { return _health; }
		set { _health = value; }
	}
	public int Money {
		get { return _money; }
		set { _money = value; }
	}
	public int WorshipSysCanAddMaxHealth {
		get { return _worshipSysCanAddMaxHealth; }
		set { _worshipSysCanAddMaxHealth = value; }
	}
	public override int GetId() {
		return 909278;
	}
}
