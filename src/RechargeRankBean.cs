using System.Collections.Generic;
using System.IO;

/// <summary>
/// One recharge ranking list (Type is a ContentType): the names in rank order, the player's own
/// rank (0 = not ranked) and the money still needed to climb.
/// </summary>
public class RechargeRankBean : IMessageSerialize {
	private int _type;
	private int _myRank;
	private int _improveMoney;
	private List<string> _rankNameList = new List<string>();

	public RechargeRankBean() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _type);
		SerializeUtils.WriteInt(stream, _myRank);
		SerializeUtils.WriteInt(stream, _improveMoney);
		SerializeUtils.WriteShort(stream, (short)_rankNameList.Count);
		for (int i = 0; i < _rankNameList.Count; i++) {
			SerializeUtils.WriteString(stream, _rankNameList[i]);
		}
	}

	public void Deserialize(Stream stream) {
		_type = SerializeUtils.ReadInt(stream);
		_myRank = SerializeUtils.ReadInt(stream);
		_improveMoney = SerializeUtils.ReadInt(stream);
		_rankNameList = new List<string>();
		int _rankNameListLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _rankNameListLength; i++) {
			_rankNameList.Add(SerializeUtils.ReadString(stream));
		}
	}

	public int Type {
		get { return _type; }
		set { _type = value; }
	}

	public int MyRank {
		get { return _myRank; }
		set { _myRank = value; }
	}

	public int ImproveMoney {
		get { return _improveMoney; }
		set { _improveMoney = value; }
	}

	public List<string> GetRankNameList() {
		return _rankNameList;
	}
}
