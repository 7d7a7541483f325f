using System.IO;

/// <summary>
/// A member's support character; a CharacterId of 0 or less means support ended. Id 909277.
/// </summary>
public class ResGangSupportCharacterInfoUpdateMessage : Message {
	private GangSupportCharacterInfo _supportCharacterInfo = new GangSupportCharacterInfo();

	public ResGangSupportCharacterInfoUpdateMessage() {
	}

	public override void Serialize(Stream stream) {
		SerializeUtils.WriteBean(stream, _supportCharacterInfo);
	}

	public override void Deserialize(Stream stream) {
		_supportCharacterInfo = SerializeUtils.ReadBean<GangSupportCharacterInfo>(stream);
	}

	public GangSupportCharacterInfo SupportCharacterInfo {
		get { return _supportCharacterInfo; }
		set { _supportCharacterInfo = value; }
	}
	public override int GetId() {
		return 909277;
	}
}
