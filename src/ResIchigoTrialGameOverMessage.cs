/*
 * Carries the run's rewards as a list of ItemInfo beans. Serialize writes a short count and then
 * each bean, and Deserialize reads that layout back.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The rewards of an Ichigo trial run. Id 913262.
/// </summary>
public class ResIchigoTrialGameOverMessage : Message {
	private List<ItemInfo> _rewardList = new List<ItemInfo>();

	public ResIchigoTrialGameOverMessage() {
	}

	public override void Serialize(Stream stream) {
		SerializeUtils.WriteShort(stream, (short)_rewardList.Count);
		foreach (var element in _rewardList) {
			SerializeUtils.WriteBean(stream, element);
		}
	}

	public override void Deserialize(Stream stream) {
		// A new list is made on each read, so references taken earlier stay on the old rewards.
		_rewardList = new List<ItemInfo>();
		int _rewardListLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _rewardListLength; i++) {
			_rewardList.Add(SerializeUtils.ReadBean<ItemInfo>(stream));
		}
	}

	public List<ItemInfo> GetRewardList() {
		return _rewardList;
	}
	public override int GetId() {
		return 913262;
	}
}
