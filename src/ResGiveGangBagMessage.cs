using System.IO;

/// <summary>
/// The result of giving a red packet of the type BagType; Res is an ErrorCodeId. Id 922262.
/// </summary>
public class ResGiveGangBagMessage : Message {
	private int _res;
	private int _bagType;

	public ResGiveGangBagMessage() {
	}

	public override void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _res);
		SerializeUtils.WriteInt(stream, _bagType);
	}

	public override void Deserialize(Stream stream) {
		_res = SerializeUtils.ReadInt(stream);
		_bagType = SerializeUtils.ReadInt(stream);
	}

	public int Res {
		get { return _res; }
		set { _res = value; }
	}
	public int BagType {
		get { return _bagType; }
		set { _bagType = value; }
	}
	public override int GetId() {
		return 922262;
	}
}
