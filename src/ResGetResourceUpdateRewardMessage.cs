using System.IO;

/// <summary>
/// The result of taking the resource download reward; 0 is success. Id 803160.
/// </summary>
public class ResGetResourceUpdateRewardMessage : Message {
	private int _result;

	public ResGetResourceUpdateRewardMessage() {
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
		return 803160;
	}
}
