using System.IO;

/// <summary>
/// Checks that a guild name can be used; the answer comes as ResGangOptMessage. Id 909170.
/// </summary>
public class ReqGangNameCheckMessage : Message {
	private string _name;

	public ReqGangNameCheckMessage() {
	}

	public override void Serialize(Stream stream) {
		SerializeUtils.WriteString(stream, _name);
	}

	public override void Deserialize(Stream stream) {
		_name = SerializeUtils.ReadString(stream);
	}

	public string Name {
		get { return _name; }
		set { _name = value; }
	}
	public override int GetId() {
		return 909170;
	}
}
