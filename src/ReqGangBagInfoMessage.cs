using System.IO;

/// <summary>
/// Asks for one red packet; answered by ResGangBagInfoMessage. Id 922160.
/// </summary>
public class ReqGangBagInfoMessage : Message {
	private long _bagId;

	public ReqGangBagInfoMessage() {
	}

	public override void Serialize(Stream stream) {
		SerializeUtils.WriteLong(stream, _bagId);
	}

	public override void Deserialize(Stream stream) {
		_bagId = SerializeUtils.ReadLong(stream);
	}

	public long BagId {
		get { return _bagId; }
		set { _bagId = value; }
	}
	public override int GetId() {
		return 922160;
	}
}
