using System.IO;

/// <summary>
/// The guild found by query id; a GangId of 0 means none was found. Id 909265.
/// </summary>
public class ResGangInfoByGangIdMessage : Message {
	private GangInfo _gangInfo = new GangInfo();

	public ResGangInfoByGangIdMessage() {
	}

	public override void Serialize(Stream stream) {
		SerializeUtils.WriteBean(stream, _gangInfo);
	}

	public override void Deserialize(Stream stream) {
		_gangInfo = SerializeUtils.ReadBean<GangInfo>(stream);
	}

	public GangInfo GangInfo {
		get { return _gangInfo; }
		set { _gangInfo = value; }
	}
	public override int GetId() {
		return 909265;
	}
}
