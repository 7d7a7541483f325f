/*
 * Encodes the reward for one rank range: the minimum and maximum rank as ints, then the items as a
 * short count followed by one bean per item. Deserialize reads the same order into a new list.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The reward of one rank range of the world boss.
/// </summary>
public class WorldBossRewardItem : IMessageSerialize {
	private int _minRank;
	private int _maxRank;
	private List<ItemRewardInfo> _itemList = new List<ItemRewardInfo>();

	public WorldBossRewardItem() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _minRank);
		SerializeUtils.WriteInt(stream, _maxRank);
		// The count is written as a short, so the list must stay within 32767 items.
		SerializeUtils.WriteShort(stream, (short)_itemList.Count);
		for (int i = 0; i < _itemList.Count; i++) {
			SerializeUtils.WriteBean(stream, _itemList[i]);
		}
	}

	public void Deserialize(Stream stream) {
		_minRank = SerializeUtils.ReadInt(stream);
		_maxRank = SerializeUtils.ReadInt(stream);
		_itemList = new List<ItemRewardInfo>();
		int _itemListLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _itemListLength; i++) {
			_itemList.Add(SerializeUtils.ReadBean<ItemRewardInfo>(stream));
		}
	}

	public int MinRank {
		get { return _minRank; }
		set { _minRank = value; }
	}

	public int MaxRank {
		get { return _maxRank; }
		set { _maxRank = value; }
	}

	/// <summary>
	/// Returns the live list, and no setter exists. Callers fill or change this list in place, and
	/// Serialize writes whatever it then holds.
	/// </summary>
	public List<ItemRewardInfo> GetItemList() {
		return _itemList;
	}
}
