/*
 * Carries a draw's items as LotteryRewardItem beans. Serialize writes a short count and then each
 * bean, and Deserialize reads that layout into a new list.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The items of a lottery draw. Id 927262.
/// </summary>
public class ResLotteryRewardMessage : Message {
	private List<LotteryRewardItem> _rewardList = new List<LotteryRewardItem>();

	public ResLotteryRewardMessage() {
	}

	public override void Serialize(Stream stream) {
		SerializeUtils.WriteShort(stream, (short)_rewardList.Count);
		foreach (var element in _rewardList) {
			SerializeUtils.WriteBean(stream, element);
		}
	}

	public override void Deserialize(Stream stream) {
		// The list is rebuilt, so a list fetched before reading through GetRewardList keeps old
		// items.
		_rewardList = new List<LotteryRewardItem>();
		int _rewardListLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _rewardListLength; i++) {
			_rewardList.Add(SerializeUtils.ReadBean<LotteryRewardItem>(stream));
		}
	}

	public List<LotteryRewardItem> GetRewardList() {
		return _rewardList;
	}
	public override int GetId() {
		return 927262;
	}
}
