using System.IO;

/// <summary>
/// The result of giving a wished item; 0 is success. Id 924262.
/// </summary>
public class ResGivePrayItemMessage : Message {
	private int _result;

	public ResGivePrayItemMessage() {
	}

	public override void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _result);
	}

	public override void Deserialize(Stream stream) {
		_result = SerializeUtils.ReadInt(stream);
	}

	public int Result {
		get { return _result; }
		set { _result = value; }
	}
	public override int GetId() {
		return 924262;
	}
}
