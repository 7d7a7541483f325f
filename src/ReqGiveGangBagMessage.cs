using System.IO;

/// <summary>
/// Gives a red packet of the type Type; answered by ResGiveGangBagMessage. Id 922161.
/// </summary>
public class ReqGiveGangBagMessage : Message {
	private int _type;

	public ReqGiveGangBagMessage() {
	}

	public override void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _type);
	}

	public override void Deserialize(Stream stream) {
		_type = SerializeUtils.ReadInt(stream);
	}

	public int Type {
		get { return _type; }
		set { _type = value; }
	}
	public override int GetId() {
		return 922161;
	}
}
