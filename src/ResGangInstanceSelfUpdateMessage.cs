/*
 * Carries the player's own state in one guild instance as a single GangInstanceSelfInfo bean.
 * Deserialize reads it into a new object that replaces the one made at construction.
 */
using System.IO;

/// <summary>
/// The player's own state in one guild instance. Id 923262.
/// </summary>
public class ResGangInstanceSelfUpdateMessage : Message {
	private GangInstanceSelfInfo _info = new GangInstanceSelfInfo();

	public ResGangInstanceSelfUpdateMessage() {
	}

	public override void Serialize(Stream stream) {
		SerializeUtils.WriteBean(stream, _info);
	}

	public override void Deserialize(Stream stream) {
		_info = SerializeUtils.ReadBean<GangInstanceSelfInfo>(stream);
	}

	public GangInstanceSelfInfo Info {
		get { return _info; }
		set { _info = value; }
	}
	public override int GetId() {
		return 923262;
	}
}
