/*
 * Holds one activity reward and writes it as the description, then the needed items, then the
 * given items. Each list goes out as a short count followed by ItemInfo beans, and Deserialize
 * reads the same order into fresh lists.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// One reward of an activity: description, the items needed and the items given.
/// </summary>
public class CampRewardInfo : IMessageSerialize {
	private string _describe;
	private List<ItemInfo> _needItem = new List<ItemInfo>();
	private List<ItemInfo> _rewardItem = new List<ItemInfo>();

	public CampRewardInfo() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteString(stream, _describe);
		// The needed-item count must come before the reward items, since the reader takes the
		// first counted list as needed items and the second as rewards. Both lists hold ItemInfo,
		// so a swap would not be caught by the types.
		SerializeUtils.WriteShort(stream, (short)_needItem.Count);
		foreach (var element in _needItem) {
			SerializeUtils.WriteBean(stream, element);
		}
		SerializeUtils.WriteShort(stream, (short)_rewardItem.Count);
		foreach (var element in _rewardItem) {
			SerializeUtils.WriteBean(stream, element);
		}
	}

	public void Deserialize(Stream stream) {
		_describe = SerializeUtils.ReadString(stream);
		_needItem = new List<ItemInfo>();
		int _needItemLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _needItemLength; i++) {
			_needItem.Add(SerializeUtils.ReadBean<ItemInfo>(stream));
		}
		_rewardItem = new List<ItemInfo>();
		int _rewardItemLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _rewardItemLength; i++) {
			_rewardItem.Add(SerializeUtils.ReadBean<ItemInfo>(stream));
		}
	}

	public string Describe {
		get { return _describe; }
		set { _describe = value; }
	}
	public List<ItemInfo> GetNeedItem() {
		return _needItem;
	}
	public void SetNeedItem(List<ItemInfo> needItem) {
		_needItem = needItem;
	}
	public List<ItemInfo> GetRewardItem() {
		return _rewardItem;
	}
	public void SetRewardItem(List<ItemInfo> rewardItem) {
		_rewardItem = rewardItem;
	}
}
