/*
 * Wire record of one newcomer login day: the description id as an int, then the reward items as a
 * short count followed by ItemInfo beans, read back in the same order.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The reward of one newcomer login day: Desc is a string-table id.
/// </summary>
public class LoginNewcomerRewardsInfo : IMessageSerialize {
	private int _desc;
	private List<ItemInfo> _rewards = new List<ItemInfo>();

	public LoginNewcomerRewardsInfo() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _desc);
		SerializeUtils.WriteShort(stream, (short)_rewards.Count);
		for (int i = 0; i < _rewards.Count; i++) {
			SerializeUtils.WriteBean(stream, _rewards[i]);
		}
	}

	public void Deserialize(Stream stream) {
		_desc = SerializeUtils.ReadInt(stream);
		_rewards = new List<ItemInfo>();
		int _rewardsLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _rewardsLength; i++) {
			_rewards.Add(SerializeUtils.ReadBean<ItemInfo>(stream));
		}
	}

	public int Desc {
		get { return _desc; }
		set { _desc = value; }
	}

	/// <summary>
	/// Returns the live list; it has no setter, and each decode replaces it.
	/// </summary>
	public List<ItemInfo> GetRewards() {
		return _rewards;
	}
}
