/*
 * Carries one GirlInfo as the whole body. Serialize writes it as a bean, and Deserialize replaces
 * the field with the bean it reads back.
 */
using System.IO;

/// <summary>
/// The girl after a date. Id 910260.
/// </summary>
public class ResGirlDateMessage : Message {
	private GirlInfo _girl = new GirlInfo();

	public ResGirlDateMessage() {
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
		return 910260;
	}
}
