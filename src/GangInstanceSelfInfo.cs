/*
 * Sends the player's own standing on one instance as three ints, instance id, challenges made and
 * cool-down, written and read in that order. It carries no list, only the player's own figures.
 */
using System.IO;

/// <summary>
/// The player's own state on one guild instance: challenges made and the cool-down.
/// </summary>
public class GangInstanceSelfInfo : IMessageSerialize {
	private int _instanceId;
	private int _times;
	private int _challengeCD;

	public GangInstanceSelfInfo() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _instanceId);
		SerializeUtils.WriteInt(stream, _times);
		SerializeUtils.WriteInt(stream, _challengeCD);
	}

	public void Deserialize(Stream stream) {
		_instanceId = SerializeUtils.ReadInt(stream);
		_times = SerializeUtils.ReadInt(stream);
		_challengeCD = SerializeUtils.ReadInt(stream);
	}

	public int InstanceId {
		get { return _instanceId; }
		set { _instanceId = value; }
	}
	public int Times {
		get { return _times; }
		set { _times = value; }
	}
	public int ChallengeCD {
		get { return _challengeCD; }
		set { _challengeCD = value; }
	}
}
