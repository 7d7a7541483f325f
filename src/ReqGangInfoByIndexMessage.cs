using System.IO;

/// <summary>
/// Asks for one page of the guild list, Begin to End inclusive; answered by ResGangInfoByIndexMessage.
/// Id 909165.
/// </summary>
public class ReqGangInfoByIndexMessage : Message {
	private int _begin;
	private int _end;

	public ReqGangInfoByIndexMessage() {
	}

	public override void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _begin);
		SerializeUtils.WriteInt(stream, _end);
	}

	public override void Deserialize(Stream stream) {
		_begin = SerializeUtils.ReadInt(stream);
		_end = SerializeUtils.ReadInt(stream);
	}

	public int Begin {
		get { return _begin; }
		set { _begin = value; }
	}
	public int End {
		get { return _end; }
		set { _end = value; }
	}
	public override int GetId() {
		return 909165;
	}
}
