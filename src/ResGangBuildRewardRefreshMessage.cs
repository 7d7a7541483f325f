using System.IO;

/// <summary>
/// The seconds to the next reward refresh and whether the reward can be taken (1). Id 921262.
/// </summary>
public class ResGangBuildRewardRefreshMessage : Message {
	private int _nexRefreshTimeSeconds;
	private int _canReward;

	public ResGangBuildRewardRefreshMessage() {
	}

	public override void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _nexRefreshTimeSeconds);
		SerializeUtils.WriteInt(stream, _canReward);
	}

	public override void Deserialize(Stream stream) {
		_nexRefreshTimeSeconds = SerializeUtils.ReadInt(stream);
		_canReward = SerializeUtils.ReadInt(stream);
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
		return 921262;
	}
}
