/*
 * Carries the result of upgrading one building: a result code (0 for success), the upgraded
 * BuildInfo bean, the seconds to the next reward refresh and the reward flag. Unlike the build
 * info message, it holds a single bean with no count prefix. The four fields go on the wire in
 * declaration order.
 */
using System.IO;

/// <summary>
/// The upgraded building (Result 0 is success), the seconds to the next reward refresh and whether the
/// reward can be taken (1). Id 921263.
/// </summary>
public class ResGangBuildUpMessage : Message {
	private int _result;
	private BuildInfo _buildInfo = new BuildInfo();
	private int _nexRefreshTimeSeconds;
	private int _canReward;

	public ResGangBuildUpMessage() {
	}

	public override void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _result);
		SerializeUtils.WriteBean(stream, _buildInfo);
		SerializeUtils.WriteInt(stream, _nexRefreshTimeSeconds);
		SerializeUtils.WriteInt(stream, _canReward);
	}

	public override void Deserialize(Stream stream) {
		_result = SerializeUtils.ReadInt(stream);
		// Replaces the bean made at construction with the one just read.
		_buildInfo = SerializeUtils.ReadBean<BuildInfo>(stream);
		_nexRefreshTimeSeconds = SerializeUtils.ReadInt(stream);
		_canReward = SerializeUtils.ReadInt(stream);
	}

	public int Result {
		get { return _result; }
		set { _result = value; }
	}
	public BuildInfo BuildInfo {
		get { return _buildInfo; }
		set { _buildInfo = value; }
	}
	public int NexRefreshTimeSeconds {
		get { return _nexRefreshTimeSeconds; }
		set { _nexRefreshTimeSeconds = value; }
	}
	public int CanReward {
		get { return _canReward; }
		set { _canReward = value; }
	}
	public override int GetId() {
		return 921263;
	}
}
