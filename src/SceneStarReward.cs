/*
 * Writes the reward id and then its state as two ints, and Deserialize reads them back in that
 * same order.
 */
using System.IO;

/// <summary>
/// State of one chapter star reward (a ChapterRewardState value).
/// </summary>
public class SceneStarReward : IMessageSerialize {
	private int _rewardId;
	private int _state;

	public SceneStarReward() {
	}

	/// <summary>
	/// The field order here is the wire layout, and Deserialize must match it.
	/// </summary>
	public void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _rewardId);
		SerializeUtils.WriteInt(stream, _state);
	}

	public void Deserialize(Stream stream) {
		_rewardId = SerializeUtils.ReadInt(stream);
		_state = SerializeUtils.ReadInt(stream);
	}

	public int RewardId {
		get { return _rewardId; }
		set { _rewardId = value; }
	}

	public int State {
		get { return _state; }
		set { _state = value; }
	}
}
