/*
 * Describes the reward for one rank span as three ints (MaxRank, MinRank, KnifeSkinTime) followed
 * by an ItemInfo list framed by a short count. Deserialize reads the same order back and replaces
 * the list.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The reward of one rank range of the peerless (warriors) ranking.
/// </summary>
public class PeerlessRankingReward : IMessageSerialize {
	private int _maxRank;
	private int _minRank;
	private int _knifeSkinTime;
	private List<ItemInfo> _rewardItem = new List<ItemInfo>();

	public PeerlessRankingReward() {
	}

	public void Serialize(Stream stream) {
		// MaxRank is written before MinRank. Nothing here checks which one is larger, so both pass
		// through as sent.
		SerializeUtils.WriteInt(stream, _maxRank);
		SerializeUtils.WriteInt(stream, _minRank);
		SerializeUtils.WriteInt(stream, _knifeSkinTime);
		SerializeUtils.WriteShort(stream, (short)_rewardItem.Count);
		for (int i = 0; i < _rewardItem.Count; i++) {
			SerializeUtils.WriteBean(stream, _rewardItem[i]);
		}
	}

	public void Deserialize(Stream stream) {
		_maxRank = SerializeUtils.ReadInt(stream);
		_minRank = SerializeUtils.ReadInt(stream);
		_knifeSkinTime = SerializeUtils.ReadInt(stream);
		// A new list replaces the old one, so a list taken earlier from GetRewardItem stops
		// tracking this object.
		_rewardItem = new List<ItemInfo>();
		int _rewardItemLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _rewardItemLength; i++) {
			_rewardItem.Add(SerializeUtils.ReadBean<ItemInfo>(stream));
		}
	}

	public int MaxRank {
		get { return _maxRank; }
		set { _maxRank = value; }
	}

	public int MinRank {
		get { return _minRank; }
		set { _minRank = value; }
	}

	public int KnifeSkinTime {
		get { return _knifeSkinTime; }
		set { _knifeSkinTime = value; }
	}

	/// <summary>
	/// Hands out the live list, so edits show up in the next Serialize.
	/// </summary>
	public List<ItemInfo> GetRewardItem() {
		return _rewardItem;
	}
}
