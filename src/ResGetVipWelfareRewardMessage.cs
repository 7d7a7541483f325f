using System.IO;

/// <summary>
/// The result of taking the VIP welfare reward; 0 is success. Id 925260.
/// </summary>
public class ResGetVipWelfareRewardMessage : Message {
	private int _result;

	public ResGetVipWelfareRewardMessage() {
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
		return 925260;
	}
}
