/*
 * Carries one applied fighter's id, fight count and win count. The long player id comes first, and
 * the two ints follow in the order both Serialize and Deserialize keep, so swapping FightTimes and
 * WinTimes on one side alone would mix up the values.
 */
using System.IO;

/// <summary>
/// One applied fighter's fights and wins. Id 920271.
/// </summary>
public class ResGangBattlePlayerFightTimeInfoMessage : Message {
	private long _playerId;
	private int _fightTimes;
	private int _winTimes;

	public ResGangBattlePlayerFightTimeInfoMessage() {
	}

	public override void Serialize(Stream stream) {
		SerializeUtils.WriteLong(stream, _playerId);
		SerializeUtils.WriteInt(stream, _fightTimes);
		SerializeUtils.WriteInt(stream, _winTimes);
	}

	public override void Deserialize(Stream stream) {
		_playerId = SerializeUtils.ReadLong(stream);
		_fightTimes = SerializeUtils.ReadInt(stream);
		_winTimes = SerializeUtils.ReadInt(stream);
	}

	public long PlayerId {
		get { return _playerId; }
		set { _playerId = value; }
	}
	public int FightTimes {
		get { return _fightTimes; }
		set { _fightTimes = value; }
	}
	public int WinTimes {
		get { return _winTimes; }
		set { _winTimes = value; }
	}
	public override int GetId() {
		return 920271;
	}
}
