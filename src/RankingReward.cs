/*
 * Holds one ranking reward row and copies it to and from a stream. Serialize writes the tag, then
 * the level list, then the reward list, and each list is a short count followed by its elements.
 * Deserialize reads them back in the same order, so the two methods must change together.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// One reward row of the recharge ranking: Tag is the text shown, Level holds the first and last rank.
/// </summary>
public class RankingReward : IMessageSerialize {
	private string _tag;
	private List<int> _level = new List<int>();
	private List<ItemInfo> _reward = new List<ItemInfo>();

	public RankingReward() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteString(stream, _tag);
		SerializeUtils.WriteShort(stream, (short)_level.Count);
		for (int i = 0; i < _level.Count; i++) {
			SerializeUtils.WriteInt(stream, _level[i]);
		}
		SerializeUtils.WriteShort(stream, (short)_reward.Count);
		for (int i = 0; i < _reward.Count; i++) {
			SerializeUtils.WriteBean(stream, _reward[i]);
		}
	}

	public void Deserialize(Stream stream) {
		_tag = SerializeUtils.ReadString(stream);
		// Each list is replaced rather than cleared, so a list taken earlier through GetLevel or
		// GetReward keeps its old contents.
		_level = new List<int>();
		int _levelLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _levelLength; i++) {
			_level.Add(SerializeUtils.ReadInt(stream));
		}
		_reward = new List<ItemInfo>();
		int _rewardLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _rewardLength; i++) {
			_reward.Add(SerializeUtils.ReadBean<ItemInfo>(stream));
		}
	}

	public string Tag {
		get { return _tag; }
		set { _tag = value; }
	}

	/// <summary>
	/// Returns the stored list itself, so adding to it changes what the next Serialize writes.
	/// </summary>
	public List<int> GetLevel() {
		return _level;
	}

	public List<ItemInfo> GetReward() {
		return _reward;
	}
}
