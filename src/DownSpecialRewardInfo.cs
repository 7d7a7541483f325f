using System.IO;

/// <summary>
/// A special reward another player got in the unlimit fight, shown in the news ticker; Seconds is
/// how long ago.
/// </summary>
public class DownSpecialRewardInfo : IMessageSerialize {
	private string _serverName;
	private string _playerName;
	private int _itemId;
	private int _seconds;

	public DownSpecialRewardInfo() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteString(stream, _serverName);
		SerializeUtils.WriteString(stream, _playerName);
		SerializeUtils.WriteInt(stream, _itemId);
		SerializeUtils.WriteInt(stream, _seconds);
	}

	public void Deserialize(Stream stream) {
		_serverName = SerializeUtils.ReadString(stream);
		_playerName = SerializeUtils.ReadString(stream);
		_itemId = SerializeUtils.ReadInt(stream);
		_seconds = SerializeUtils.ReadInt(stream);
	}

	public string ServerName {
		get { return _serverName; }
		set { _serverName = value; }
	}

	public string PlayerName {
		get { return _playerName; }
		set { _playerName = value; }
	}

	public int ItemId {
		get { return _itemId; }
		set { _itemId = value; }
	}

	public int Seconds {
		get { return _seconds; }
		set { _seconds = value; }
	}
}
