/*
 * Wire record of the player's limit arena state for today: six ints for the day's win cap, wins,
 * losses, refreshes, WinRewardedPos and ClearOpponent. Serialize and Deserialize list them in the
 * same order, and that order is the whole layout.
 */
using System.IO;

/// <summary>
/// The player's limit arena state for today.
/// </summary>
public class LimitArenaInfo : IMessageSerialize {
	private int _maxWinTimesToday;
	private int _winTimes;
	private int _lostTimes;
	private int _refreshTimes;
	private int _winRewardedPos;
	private int _clearOpponent;

	public LimitArenaInfo() {
	}

	/// <summary>
	/// No field is checked here: a win count above MaxWinTimesToday, or a negative value, is
	/// written as given and read back unchanged.
	/// </summary>
	public void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _maxWinTimesToday);
		SerializeUtils.WriteInt(stream, _winTimes);
		SerializeUtils.WriteInt(stream, _lostTimes);
		SerializeUtils.WriteInt(stream, _refreshTimes);
		SerializeUtils.WriteInt(stream, _winRewardedPos);
		SerializeUtils.WriteInt(stream, _clearOpponent);
	}

	public void Deserialize(Stream stream) {
		_maxWinTimesToday = SerializeUtils.ReadInt(stream);
		_winTimes = SerializeUtils.ReadInt(stream);
		_lostTimes = SerializeUtils.ReadInt(stream);
		_refreshTimes = SerializeUtils.ReadInt(stream);
		_winRewardedPos = SerializeUtils.ReadInt(stream);
		_clearOpponent = SerializeUtils.ReadInt(stream);
	}

	public int MaxWinTimesToday {
		get { return _maxWinTimesToday; }
		set { _maxWinTimesToday = value; }
	}

	public int WinTimes {
		get { return _winTimes; }
		set { _winTimes = value; }
	}

	public int LostTimes {
		get { return _lostTimes; }
		set { _lostTimes = value; }
	}

	public int RefreshTimes {
		get { return _refreshTimes; }
		set { _refreshTimes = value; }
	}

	public int WinRewardedPos {
		get { return _winRewardedPos; }
		set { _winRewardedPos = value; }
	}

	public int ClearOpponent {
		get { return _clearOpponent; }
		set { _clearOpponent = value; }
	}
}
