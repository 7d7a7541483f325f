/*
 * Carries the guild's wishes and the player's reward flag: a 16-bit count with one GangPrayInfo
 * bean per wish, then one int that is 1 when the wish reward has been taken.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The guild's wishes and whether the player has taken the wish reward (1). Id 924261.
/// </summary>
public class ResGangPrayListMessage : Message {
	private List<GangPrayInfo> _gangPrayList = new List<GangPrayInfo>();
	private int _isReward;

	public ResGangPrayListMessage() {
	}

	public override void Serialize(Stream stream) {
		SerializeUtils.WriteShort(stream, (short)_gangPrayList.Count);
		foreach (var element in _gangPrayList) {
			SerializeUtils.WriteBean(stream, element);
		}
		SerializeUtils.WriteInt(stream, _isReward);
	}

	public override void Deserialize(Stream stream) {
		// Built fresh on each read. The flag is read only after the whole list, so the count must
		// be right for the read to land on the flag.
		_gangPrayList = new List<GangPrayInfo>();
		int _gangPrayListLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _gangPrayListLength; i++) {
			_gangPrayList.Add(SerializeUtils.ReadBean<GangPrayInfo>(stream));
		}
		_isReward = SerializeUtils.ReadInt(stream);
	}

	public List<GangPrayInfo> GetGangPrayList() {
		return _gangPrayList;
	}
	public int IsReward {
		get { return _isReward; }
		set { _isReward = value; }
	}
	public override int GetId() {
		return 924261;
	}
}
