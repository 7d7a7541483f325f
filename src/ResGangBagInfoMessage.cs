using System.IO;

/// <summary>
/// One red packet; a SurplusTime of 0 or less removes it. Id 922261.
/// </summary>
public class ResGangBagInfoMessage : Message {
	private GangBagInfo _bag = new GangBagInfo();

	public ResGangBagInfoMessage() {
	}

	public override void Serialize(Stream stream) {
		SerializeUtils.WriteBean(stream, _bag);
	}

	public override void Deserialize(Stream stream) {
		_bag = SerializeUtils.ReadBean<GangBagInfo>(stream);
	}

	public GangBagInfo Bag {
		get { return _bag; }
		set { _bag = value; }
	}
	public override int GetId() {
		return 922261;
	}
}
