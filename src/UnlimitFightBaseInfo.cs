/*
 * Encodes one boss's unlimited-fight state as five ints, written and read in the same fixed order.
 * Every field has a setter, so callers can update the counters locally between reads.
 */
using System.IO;

/// <summary>
/// One unlimited-fight boss: id, boss type, free tries left, fights made and pass flag.
/// </summary>
public class UnlimitFightBaseInfo : IMessageSerialize {
	private int _id;
	private int _bossType;
	private int _freeTimesLeft;
	private int _fightTimes;
	private int _pass;

	public UnlimitFightBaseInfo() {
	}

	/// <summary>
	/// The wire order is id, boss type, free tries left, fights made, pass. Changing it here
	/// without also changing Deserialize misreads every field.
	/// </summary>
	public void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _id);
		SerializeUtils.WriteInt(stream, _bossType);
		SerializeUtils.WriteInt(stream, _freeTimesLeft);
		SerializeUtils.WriteInt(stream, _fightTimes);
		SerializeUtils.WriteInt(stream, _pass);
	}

	public void Deserialize(Stream stream) {
		_id = SerializeUtils.ReadInt(stream);
		_bossType = SerializeUtils.ReadInt(stream);
		_freeTimesLeft = SerializeUtils.ReadInt(stream);
		_fightTimes = SerializeUtils.ReadInt(stream);
		// Pass is read as a plain int; nothing here limits it to 0 or 1.
		_pass = SerializeUtils.ReadInt(stream);
	}

	public int Id {
		get { return _id; }
		set { _id = value; }
	}
	public int BossType {
		get { return _bossType; }
		set { _bossType = value; }
	}
	public int FreeTimesLeft {
		get { return _freeTimesLeft; }
		set { _freeTimesLeft = value; }
	}
	public int FightTimes {
		get { return _fightTimes; }
		set { _fightTimes = value; }
	}
	public int Pass {
		get { return _pass; }
		set { _pass = value; }
	}
}
