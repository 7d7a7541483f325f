/*
 * Holds one red packet's sender, gold, receive counts, send time, state and collectors, and copies
 * them to and from a stream. Serialize writes the id, the sender id as a long, the sender's name
 * and three ints about the sender, then six more ints, then the collector list as a short count
 * and CollectorInfo beans. Deserialize mirrors that order exactly. The class only stores values:
 * it does not check that LeftGold stays within TotalGold or that LeftReceiveCount matches the
 * collector list.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// One red packet: who sent it, the gold and the receive count left, and who collected it.
/// </summary>
public class RedPacketInfo : IMessageSerialize {
	private int _id;
	/// <summary>
	/// The sender id is the only long field. It is written with WriteLong and read with ReadLong,
	/// and using the int form for either call would shift every later field.
	/// </summary>
	private long _senderId;
	private string _senderName;
	private int _senderCharacterId;
	private int _senderStageLevel;
	private int _senderGrowthLv;
	private int _totalGold;
	private int _leftGold;
	private int _totalReceiveCount;
	private int _leftReceiveCount;
	private int _sendTime;
	private int _state;
	private List<CollectorInfo> _collectorList = new List<CollectorInfo>();

	public RedPacketInfo() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _id);
		SerializeUtils.WriteLong(stream, _senderId);
		SerializeUtils.WriteString(stream, _senderName);
		SerializeUtils.WriteInt(stream, _senderCharacterId);
		SerializeUtils.WriteInt(stream, _senderStageLevel);
		SerializeUtils.WriteInt(stream, _senderGrowthLv);
		SerializeUtils.WriteInt(stream, _totalGold);
		SerializeUtils.WriteInt(stream, _leftGold);
		SerializeUtils.WriteInt(stream, _totalReceiveCount);
		SerializeUtils.WriteInt(stream, _leftReceiveCount);
		SerializeUtils.WriteInt(stream, _sendTime);
		SerializeUtils.WriteInt(stream, _state);
		SerializeUtils.WriteShort(stream, (short)_collectorList.Count);
		for (int i = 0; i < _collectorList.Count; i++) {
			SerializeUtils.WriteBean(stream, _collectorList[i]);
		}
	}

	public void Deserialize(Stream stream) {
		_id = SerializeUtils.ReadInt(stream);
		_senderId = SerializeUtils.ReadLong(stream);
		_senderName = SerializeUtils.ReadString(stream);
		_senderCharacterId = SerializeUtils.ReadInt(stream);
		_senderStageLevel = SerializeUtils.ReadInt(stream);
		_senderGrowthLv = SerializeUtils.ReadInt(stream);
		_totalGold = SerializeUtils.ReadInt(stream);
		_leftGold = SerializeUtils.ReadInt(stream);
		_totalReceiveCount = SerializeUtils.ReadInt(stream);
		_leftReceiveCount = SerializeUtils.ReadInt(stream);
		_sendTime = SerializeUtils.ReadInt(stream);
		_state = SerializeUtils.ReadInt(stream);
		// A fresh list is built on each read, so a list returned by an earlier GetCollectorList
		// call is not updated.
		_collectorList = new List<CollectorInfo>();
		int _collectorListLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _collectorListLength; i++) {
			_collectorList.Add(SerializeUtils.ReadBean<CollectorInfo>(stream));
		}
	}

	public int Id {
		get { return _id; }
		set { _id = value; }
	}

	public long SenderId {
		get { return _senderId; }
		set { _senderId = value; }
	}

	public string SenderName {
		get { return _senderName; }
		set { _senderName = value; }
	}

	public int SenderCharacterId {
		get { return _senderCharacterId; }
		set { _senderCharacterId = value; }
	}

	public int SenderStageLevel {
		get { return _senderStageLevel; }
		set { _senderStageLevel = value; }
	}

	public int SenderGrowthLv {
		get { return _senderGrowthLv; }
		set { _senderGrowthLv = value; }
	}

	public int TotalGold {
		get { return _totalGold; }
		set { _totalGold = value; }
	}

	public int LeftGold {
		get { return _leftGold; }
		set { _leftGold = value; }
	}

	public int TotalReceiveCount {
		get { return _totalReceiveCount; }
		set { _totalReceiveCount = value; }
	}

	public int LeftReceiveCount {
		get { return _leftReceiveCount; }
		set { _leftReceiveCount = value; }
	}

	public int SendTime {
		get { return _sendTime; }
		set { _sendTime = value; }
	}

	public int State {
		get { return _state; }
		set { _state = value; }
	}

	/// <summary>
	/// Returns the stored list itself, so edits to it go into the next Serialize.
	/// </summary>
	public List<CollectorInfo> GetCollectorList() {
		return _collectorList;
	}
}
