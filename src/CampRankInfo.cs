/*
 * Holds one row of an activity ranking and writes or reads it as an int, a string and an int, in
 * the same fixed order in both methods. CampInfo and CampInfoExtend carry lists of these as beans.
 */
using System.IO;

/// <summary>
/// One entry of an activity ranking: rank, player name and value.
/// </summary>
public class CampRankInfo : IMessageSerialize {
	private int _rank;
	private string _playerName;
	private int _value;

	public CampRankInfo() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _rank);
		SerializeUtils.WriteString(stream, _playerName);
		SerializeUtils.WriteInt(stream, _value);
	}

	public void Deserialize(Stream stream) {
		_rank = SerializeUtils.ReadInt(stream);
		_playerName = SerializeUtils.ReadString(stream);
		_value = SerializeUtils.ReadInt(stream);
	}

	public int Rank {
		get { return _rank; }
		set { _rank = value; }
	}
	public string PlayerName {
		get { return _playerName; }
		set { _playerName = value; }
	}
	public int Value {
		get { return _value; }
		set { _value = value; }
	}
}
