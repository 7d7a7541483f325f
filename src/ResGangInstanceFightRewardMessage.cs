/*
 * Carries the three guild instance reward lists: by damage share, for taking part and for the last
 * hit. Each list goes on the wire as a 16-bit count followed by its ItemInfo beans, and the three
 * blocks follow one another in that fixed order. An empty list still writes its zero count, which
 * keeps the later lists aligned.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The guild instance rewards: by damage share, for taking part and for the last hit. Id 923260.
/// </summary>
public class ResGangInstanceFightRewardMessage : Message {
	private List<ItemInfo> _percentPrize = new List<ItemInfo>();
	private List<ItemInfo> _rewardPrize = new List<ItemInfo>();
	private List<ItemInfo> _lastKillBossPrize = new List<ItemInfo>();

	public ResGangInstanceFightRewardMessage() {
	}

	public override void Serialize(Stream stream) {
		SerializeUtils.WriteShort(stream, (short)_percentPrize.Count);
		foreach (var element in _percentPrize) {
			SerializeUtils.WriteBean(stream, element);
		}
		SerializeUtils.WriteShort(stream, (short)_rewardPrize.Count);
		foreach (var element in _rewardPrize) {
			SerializeUtils.WriteBean(stream, element);
		}
		SerializeUtils.WriteShort(stream, (short)_lastKillBossPrize.Count);
		foreach (var element in _lastKillBossPrize) {
			SerializeUtils.WriteBean(stream, element);
		}
	}

	public override void Deserialize(Stream stream) {
		// Each list is replaced before its count is read. The reads must follow the write order,
		// because a block read in the wrong place would take another list's count.
		_percentPrize = new List<ItemInfo>();
		int _percentPrizeLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _percentPrizeLength; i++) {
			_percentPrize.Add(SerializeUtils.ReadBean<ItemInfo>(stream));
		}
		_rewardPrize = new List<ItemInfo>();
		int _rewardPrizeLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _rewardPrizeLength; i++) {
			_rewardPrize.Add(SerializeUtils.ReadBean<ItemInfo>(stream));
		}
		_lastKillBossPrize = new List<ItemInfo>();
		int _lastKillBossPrizeLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _lastKillBossPrizeLength; i++) {
			_lastKillBossPrize.Add(SerializeUtils.ReadBean<ItemInfo>(stream));
		}
	}

	public List<ItemInfo> GetPercentPrize() {
		return _percentPrize;
	}
	public List<ItemInfo> GetRewardPrize() {
		return _rewardPrize;
	}
	public List<ItemInfo> GetLastKillBossPrize() {
		return _lastKillBossPrize;
	}
	public override int GetId() {
		return 923260;
	}
}
