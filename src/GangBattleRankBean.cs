/*
 * Sends one ranking row as the long guild id, the guild name, two ints for level and flag, the
 * leader name, then the int score, and reads them back in the same order. Two strings sit inside
 * the record, so the level and flag ints only line up if the guild name is read first; reordering
 * fields in just one of the methods shifts everything after the change.
 */
using System.IO;

/// <summary>
/// One guild of the guild battle ranking.
/// </summary>
public class GangBattleRankBean : IMessageSerialize {
	private long _gangId;
	private string _gangName;
	private int _gangLevel;
	private int _gangFlag;
	private string _leaderName;
	private int _gangScore;

	public GangBattleRankBean() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteLong(stream, _gangId);
		SerializeUtils.WriteString(stream, _gangName);
		SerializeUtils.WriteInt(stream, _gangLevel);
		SerializeUtils.WriteInt(stream, _gangFlag);
		SerializeUtils.WriteString(stream, _leaderName);
		SerializeUtils.WriteInt(stream, _gangScore);
	}

	public void Deserialize(Stream stream) {
		_gangId = SerializeUtils.ReadLong(stream);
		_gangName = SerializeUtils.ReadString(stream);
		_gangLevel = SerializeUtils.ReadInt(stream);
		_gangFlag = SerializeUtils.ReadInt(stream);
		_leaderName = SerializeUtils.ReadString(stream);
		_gangScore = SerializeUtils.ReadInt(stream);
	}

	public long GangId {
		get { return _gangId; }
		set { _gangId = value; }
	}

	public string GangName {
		get { return _gangName; }
		set { _gangName = value; }
	}

	public int GangLevel {
		get { return _gangLevel; }
		set { _gangLevel = value; }
	}

	public int GangFlag {
		get { return _gangFlag; }
		set { _gangFlag = value; }
	}

	public string LeaderName {
		get { return _leaderName; }
		set { _leaderName = value; }
	}

	public int GangScore {
		get { return _gangScore; }
		set { _gangScore = value; }
	}
}
