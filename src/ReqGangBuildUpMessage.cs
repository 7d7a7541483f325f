using System.IO;

/// <summary>
/// Upgrades the guild building BuildId; answered by ResGangBuildUpMessage. Id 921162.
/// </summary>
public class ReqGangBuildUpMessage : Message {
	private int _buildId;

	public ReqGangBuildUpMessage() {
	}

	public override void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _buildId);
	}

	public override void Deserialize(Stream stream) {
		_buildId = SerializeUtils.ReadInt(stream);
	}

	public int BuildId {
		get { return _buildId; }
		set { _buildId = value; }
	}
	public override int GetId() {
		return 921162;
	}
}
