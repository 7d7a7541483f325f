/*
 * Records one prize won from the million pool as two strings followed by three ints, serialized in
 * a fixed order.
 */
using System.IO;

/// <summary>
/// One prize taken from the million pool: who won it, on which server, the item and the seconds since.
/// </summary>
public class MillionPoolRewardInfo : IMessageSerialize {
	private string _playerName;
	private string _serverName;
	private int _itemId;
	private int _itemNum;
	private int _seconds;

	public MillionPoolRewardInfo() {
	}

	/// <summary>
	/// The field order is the wire layout: both names first, then item id, count and seconds.
	/// Deserialize reads them back in exactly this order.
	/// </summary>
	public void Serialize(Stream stream) {
		SerializeUtils.WriteString(stream, _playerName);
		SerializeUtils.WriteString(stream, _serverName);
		SerializeUtils.WriteInt(stream, _itemId);
		SerializeUtils.WriteInt(stream, _itemNum);
		SerializeUtils.WriteInt(stream, _seconds);
	}

	public void Deserialize(Stream stream) {
		_playerName = SerializeUtils.ReadString(stream);
		_serverName = SerializeUtils.ReadString(stream);
		_itemId = SerializeUtils.ReadInt(stream);
		_itemNum = SerializeUtils.ReadInt(stream);
		_seconds = SerializeUtils.ReadInt(stream);
	}

	public string PlayerName {
		get { return _playerName; }
		set { _playerName = value; }
	}
	public string ServerName {
		get { return _serverName; }
		set { _serverName = value; }
	}
	public int ItemId {
		get { return _itemId; }
		set { _itemId = value; }
	}
	public int ItemNum {
		get { return _itemNum; }
		set { _itemNum = value; }
	}
	/// <summary>
	/// Seconds is stored as it was read. Nothing in this class updates it after Deserialize.
	/// </summary>
	public int Seconds {
		get { return _seconds; }
		set { _seconds = value; }
	}
}
