/*
 * Writes four settings in fixed order: type as one byte, level and flag as ints, then the notice
 * string. Deserialize must read in the same order, since moving the byte-sized type would shift
 * every later field. The notice has no initializer and starts null until Notice is set.
 */
using System.IO;

/// <summary>
/// The captain's settings: join type, level needed, flag and notice; answered by ResGangSetMessage. Id
/// 909172.
/// </summary>
public class ReqGangSetMessage : Message {
	private byte _type;
	private int _level;
	private int _flag;
	private string _notice;

	public ReqGangSetMessage() {
	}

	public override void Serialize(Stream stream) {
		SerializeUtils.WriteByte(stream, _type);
		SerializeUtils.WriteInt(stream, _level);
		SerializeUtils.WriteInt(stream, _flag);
		SerializeUtils.WriteString(stream, _notice);
	}

	public override void Deserialize(Stream stream) {
		_type = SerializeUtils.ReadByte(stream);
		_level = SerializeUtils.ReadInt(stream);
		_flag = SerializeUtils.ReadInt(stream);
		_notice = SerializeUtils.ReadString(stream);
	}

	public byte Type {
		get { return _type; }
		set { _type = value; }
	}
	public int Level {
		get { return _level; }
		set { _level = value; }
	}
	public int Flag {
		get { return _flag; }
		set { _flag = value; }
	}
	public string Notice {
		get { return _notice; }
		set { _notice = value; }
	}
	public override int GetId() {
		return 909172;
	}
}
