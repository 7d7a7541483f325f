/*
 * Carries the player's remaining fight count as a single 32-bit int, and Deserialize overwrites
 * the field with whatever value the stream holds.
 */
using System.IO;

/// <summary>
/// The player's fights left. Id 920263.
/// </summary>
public class ResGangBattleFightTimeInfoMessage : Message {
	private int _fightTimes;

	public ResGangBattleFightTimeInfoMessage() {
	}

	public override void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _fightTimes);
	}

	public override void Deserialize(Stream stream) {
		_fightTimes = SerializeUtils.ReadInt(stream);
	}

	public int FightTimes {
		get { return _fightTimes; }
		set { _fightTimes = value; }
	}
	public override int GetId() {
		return 920263;
	}
}
