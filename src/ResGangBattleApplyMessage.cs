using System.IO;

/// <summary>
/// The guild battle application result; 0 is success. Id 920260.
/// </summary>
public class ResGangBattleApplyMessage : Message {
	private int _result;

	public ResGangBattleApplyMessage() {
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
		return 920260;
	}
}
