/*
 * Carries a building reward: a result code where 0 means success, then a 16-bit count and one
 * ItemInfo bean per rewarded item. Both directions keep the result first and the list second.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The building reward; Result 0 is success. Id 921261.
/// </summary>
public class ResGangBuildRewardMessage : Message {
	private int _result;
	private List<ItemInfo> _rewardList = new List<ItemInfo>();

	public ResGangBuildRewardMessage() {
	}

	public override void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _result);
		SerializeUtils.WriteShort(stream, (short)_rewardList.Count);
		foreach (var element in _rewardList) {
			SerializeUtils.WriteBean(stream, element);
		}
	}

	public override void Deserialize(Stream stream) {
		_result = SerializeUtils.ReadInt(stream);
		// Rebuilt on every read, so a list taken from GetRewardList before Deserialize does not
		// see the new items.
		_rewardList = new List<ItemInfo>();
		int _rewardListLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _rewardListLength; i++) {
			_rewardList.Add(SerializeUtils.ReadBean<ItemInfo>(stream));
		}
	}

	public int Result {
		get { return _result; }
		set { _result = value; }
	}
	public List<ItemInfo> GetRewardList() {
		return _rewardList;
	}
	public override int GetId() {
		return 921261;
	}
}
