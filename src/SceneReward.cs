/*
 * Serializes one scene's reward state: the scene id and state as ints, then a short count and each
 * SceneStarReward bean, which Deserialize reads back in the same order.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Chapter reward state of one scene (a ChapterRewardState value) and its star rewards.
/// </summary>
public class SceneReward : IMessageSerialize {
	private int _sceneId;
	private int _state;
	private List<SceneStarReward> _starRewards = new List<SceneStarReward>();

	public SceneReward() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _sceneId);
		SerializeUtils.WriteInt(stream, _state);
		// Cast to short, so at most 32767 star rewards can be written and read back as sent.
		SerializeUtils.WriteShort(stream, (short)_starRewards.Count);
		for (int i = 0; i < _starRewards.Count; i++) {
			SerializeUtils.WriteBean(stream, _starRewards[i]);
		}
	}

	public void Deserialize(Stream stream) {
		_sceneId = SerializeUtils.ReadInt(stream);
		_state = SerializeUtils.ReadInt(stream);
		// A fresh list replaces the old one, so a list taken earlier from GetStarRewards keeps its
		// former contents.
		_starRewards = new List<SceneStarReward>();
		int _starRewardsLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _starRewardsLength; i++) {
			_starRewards.Add(SerializeUtils.ReadBean<SceneStarReward>(stream));
		}
	}

	public int SceneId {
		get { return _sceneId; }
		set { _sceneId = value; }
	}

	public int State {
		get { return _state; }
		set { _state = value; }
	}

	public List<SceneStarReward> GetStarRewards() {
		return _starRewards;
	}

	public void SetStarRewards(List<SceneStarReward> starRewards) {
		_starRewards = starRewards;
	}
}
