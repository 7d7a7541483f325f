/*
 * Carries one page of the guild list: first the number of guilds left after this page, then a
 * 16-bit count and one GangInfo bean per guild on the page.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// One page of the guild list and how many guilds are left after it. Id 909266.
/// </summary>
public class ResGangInfoByIndexMessage : Message {
	/// <summary>
	/// Holds the guilds remaining after this page, not the page's own size; for example, 25 guilds
	/// in all with 10 on this page gives 15 here.
	/// </summary>
	private int _reduceNum;
	private List<GangInfo> _gangInfoList = new List<GangInfo>();

	public ResGangInfoByIndexMessage() {
	}

	public override void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _reduceNum);
		SerializeUtils.WriteShort(stream, (short)_gangInfoList.Count);
		foreach (var element in _gangInfoList) {
			SerializeUtils.WriteBean(stream, element);
		}
	}

	public override void Deserialize(Stream stream) {
		_reduceNum = SerializeUtils.ReadInt(stream);
		_gangInfoList = new List<GangInfo>();
		int _gangInfoListLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _gangInfoListLength; i++) {
			_gangInfoList.Add(SerializeUtils.ReadBean<GangInfo>(stream));
		}
	}

	public int ReduceNum {
		get { return _reduceNum; }
		set { _reduceNum = value; }
	}
	public List<GangInfo> GetGangInfoList() {
		return _gangInfoList;
	}
	public override int GetId() {
		return 909266;
	}
}
