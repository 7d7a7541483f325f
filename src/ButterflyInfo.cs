using System.IO;

/// <summary>
/// The butterfly state: the seconds until the next fight.
/// </summary>
public class ButterflyInfo : IMessageSerialize {
	private int _cdTime;

	public ButterflyInfo() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _cdTime);
	}

	public void Deserialize(Stream stream) {
		_cdTime = SerializeUtils.ReadInt(stream);
	}

	public int CdTime {
		get { return _cdTime; }
		set { _cdTime = value; }
	}
}
