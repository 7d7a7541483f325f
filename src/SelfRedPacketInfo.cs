/*
 * Holds five int counters and moves them over a stream in a fixed order: received gold, received
 * count, best-received count, sent gold, sent count.
 */
using System.IO;

/// <summary>
/// The player's own red packet totals: gold and packets received and sent.
/// </summary>
public class SelfRedPacketInfo : IMessageSerialize {
	private int _receiveGold;
	private int _receiveCount;
	private int _receiveBestCount;
	private int _sendGold;
	private int _sendCount;

	public SelfRedPacketInfo() {
	}

	/// <summary>
	/// Each field is written as one int with no count or tag, so adding, removing or reordering a
	/// field here must be mirrored in Deserialize, or every later value lands in the wrong field.
	/// </summary>
	public void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _receiveGold);
		SerializeUtils.WriteInt(stream, _receiveCount);
		SerializeUtils.WriteInt(stream, _receiveBestCount);
		SerializeUtils.WriteInt(stream, _sendGold);
		SerializeUtils.WriteInt(stream, _sendCount);
	}

	public void Deserialize(Stream stream) {
		_receiveGold = SerializeUtils.ReadInt(stream);
		_receiveCount = SerializeUtils.ReadInt(stream);
		_receiveBestCount = SerializeUtils.ReadInt(stream);
		_sendGold = SerializeUtils.ReadInt(stream);
		_sendCount = SerializeUtils.ReadInt(stream);
	}

	public int ReceiveGold {
		get { return _receiveGold; }
		set { _receiveGold = value; }
	}

	public int ReceiveCount {
		get { return _receiveCount; }
		set { _receiveCount = value; }
	}

	public int ReceiveBestCount {
		get { return _receiveBestCount; }
		set { _receiveBestCount = value; }
	}

	public int SendGold {
		get { return _sendGold; }
		set { _sendGold = value; }
	}

	public int SendCount {
		get { return _sendCount; }
		set { _sendCount = value; }
	}
}
