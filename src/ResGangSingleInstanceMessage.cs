/*
 * Carries one guild instance as a single GangInstanceInfo bean. Deserialize replaces the field
 * with the newly read bean rather than filling in the existing one.
 */
using System.IO;

/// <summary>
/// One guild instance. Id 923263.
/// </summary>
public class ResGangSingleInstanceMessage : Message {
	private GangInstanceInfo _info = new GangInstanceInfo();

	public ResGangSingleInstanceMessage() {
	}

	public override void Serialize(Stream stream) {
		SerializeUtils.WriteBean(stream, _info);
	}

	public override void Deserialize(Stream stream) {
		_info = SerializeUtils.ReadBean<GangInstanceInfo>(stream);
	}

	public GangInstanceInfo Info {
		get { return _info; }
		set { _info = value; }
	}
	public override int GetId() {
		return 923263;
	}
}
