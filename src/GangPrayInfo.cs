/*
 * Wire record for one guild wish: the wishing player's id, the seconds left, the wished item as a
 * nested bean and the ids of the players who have already given. Serialize and Deserialize walk
 * the fields in one fixed order, and the giver list is prefixed by a short count.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// One guild member's wish: the item wished for, the seconds left and who has given already.
/// </summary>
public class GangPrayInfo : IMessageSerialize {
	private long _playerId;
	private int _prayLeftTime;
	private GangPrayItem _gangPrayItem = new GangPrayItem();
	private List<long> _givePrayPlayerIds = new List<long>();

	public GangPrayInfo() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteLong(stream, _playerId);
		SerializeUtils.WriteInt(stream, _prayLeftTime);
		SerializeUtils.WriteBean(stream, _gangPrayItem);
		SerializeUtils.WriteShort(stream, (short)_givePrayPlayerIds.Count);
		for (int i = 0; i < _givePrayPlayerIds.Count; i++) {
			SerializeUtils.WriteLong(stream, _givePrayPlayerIds[i]);
		}
	}

	public void Deserialize(Stream stream) {
		_playerId = SerializeUtils.ReadLong(stream);
		_prayLeftTime = SerializeUtils.ReadInt(stream);
		// Replaces the default GangPrayItem made by the field initializer with the one decoded
		// from the stream.
		_gangPrayItem = SerializeUtils.ReadBean<GangPrayItem>(stream);
		_givePrayPlayerIds = new List<long>();
		int _givePrayPlayerIdsLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _givePrayPlayerIdsLength; i++) {
			_givePrayPlayerIds.Add(SerializeUtils.ReadLong(stream));
		}
	}

	public long PlayerId {
		get { return _playerId; }
		set { _playerId = value; }
	}

	public int PrayLeftTime {
		get { return _prayLeftTime; }
		set { _prayLeftTime = value; }
	}

	public GangPrayItem GangPrayItem {
		get { return _gangPrayItem; }
		set { _gangPrayItem = value; }
	}

	/// <summary>
	/// This list has no setter, so callers change it in place through the returned reference;
	/// Deserialize swaps in a new list.
	/// </summary>
	public List<long> GetGivePrayPlayerIds() {
		return _givePrayPlayerIds;
	}
}
