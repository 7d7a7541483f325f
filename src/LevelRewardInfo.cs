/*
 * Wire record of a level's rewards: a fixed-reward bean first, then the random items and the
 * first-win items, each list as a short count followed by ItemInfo beans. Both lists share the
 * element type, so only their place in the stream tells them apart; swapping the two blocks in one
 * method alone would silently swap the lists.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The rewards of a level: the fixed experience and money, the random items and the first-win items.
/// </summary>
public class LevelRewardInfo : IMessageSerialize {
	private FixedRewardInfo _fixedRewardInfo = new FixedRewardInfo();
	private List<ItemInfo> _randomRewardInfo = new List<ItemInfo>();
	private List<ItemInfo> _firstFightReward = new List<ItemInfo>();

	public LevelRewardInfo() {
	}

	public void Serialize(Stream stream) {
		// The fixed reward is written without a count because there is always exactly one; a null
		// set through FixedRewardInfo would reach WriteBean as null.
		SerializeUtils.WriteBean(stream, _fixedRewardInfo);
		SerializeUtils.WriteShort(stream, (short)_randomRewardInfo.Count);
		foreach (var element in _randomRewardInfo) {
			SerializeUtils.WriteBean(stream, element);
		}
		SerializeUtils.WriteShort(stream, (short)_firstFightReward.Count);
		foreach (var element in _firstFightReward) {
			SerializeUtils.WriteBean(stream, element);
		}
	}

	public void Deserialize(Stream stream) {
		_fixedRewardInfo = SerializeUtils.ReadBean<FixedRewardInfo>(stream);
		_randomRewardInfo = new List<ItemInfo>();
		int _randomRewardInfoLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _randomRewardInfoLength; i++) {
			_randomRewardInfo.Add(SerializeUtils.ReadBean<ItemInfo>(stream));
		}
		// Built fresh on each decode, so references returned earlier by GetFirstFightReward no
		// longer track this object.
		_firstFightReward = new List<ItemInfo>();
		int _firstFightRewardLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _firstFightRewardLength; i++) {
			_firstFightReward.Add(SerializeUtils.ReadBean<ItemInfo>(stream));
		}
	}

	public FixedRewardInfo FixedRewardInfo {
		get { return _fixedRewardInfo; }
		set { _fixedRewardInfo = value; }
	}
	public List<ItemInfo> GetRandomRewardInfo() {
		return _randomRewardInfo;
	}
	public void SetRandomRewardInfo(List<ItemInfo> randomRewardInfo) {
		_randomRewardInfo = randomRewardInfo;
	}
	public List<ItemInfo> GetFirstFightReward() {
		return _firstFightReward;
	}
	public void SetFirstFightReward(List<ItemInfo> firstFightReward) {
		_firstFightReward = firstFightReward;
	}
}
