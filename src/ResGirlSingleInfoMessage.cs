/*
 * Carries one GirlInfo bean as the whole body. Serialize writes the field, and Deserialize swaps
 * in the bean it reads, the same layout as the date message.
 */
using System.IO;

/// <summary>
/// One girl, newly met or changed. Id 910263.
/// </summary>
public class ResGirlSingleInfoMessage : Message {
	private GirlInfo _girl = new GirlInfo();

	public ResGirlSingleInfoMessage() {
	}

	public override void Serialize(Stream stream) {
		SerializeUtils.WriteBean(stream, _girl);
	}

	public override void Deserialize(Stream stream) {
		_girl = SerializeUtils.ReadBean<GirlInfo>(stream);
	}

	public GirlInfo Girl {
		get { return _girl; }
		set { _girl = value; }
	}
	public override int GetId() {
		return 910263;
	}
}
