using System.IO;

/// <summary>
/// Dates the girl GirlId; answered by ResGirlDateMessage. Id 910160.
/// </summary>
public class ReqGirlDateMessage : Message {
	private int _girlId;

	public ReqGirlDateMessage() {
	}

	public override void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _girlId);
	}

	public override void Deserialize(Stream stream) {
		_girlId = SerializeUtils.ReadInt(stream);
	}

	public int GirlId {
		get { return _girlId; }
		set { _girlId = value; }
	}
	public override int GetId() {
		return 910160;
	}
}
