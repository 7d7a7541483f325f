/*
 * Holds the player's arena counters as six ints and writes them to a stream in declaration order.
 * Deserialize reads the same order, so a new field must be added at the same place in both
 * methods.
 */
using System.IO;

/// <summary>
/// The player's own arena state: rank, best rank, fights left, times bought, cool-down and total wins.
/// </summary>
public class ArenaInfo : IMessageSerialize {
	private int _rank;
	private int _bestRank;
	private int _leftCount;
	private int _buyTime;
	private int _cdTime;
	private int _totalWinCount;

	public ArenaInfo() {
	}

	/// <summary>
	/// Field order here is the wire layout; because all six are ints, swapping two writes would
	/// silently swap those values on the reading side.
	/// </summary>
	public void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _rank);
		SerializeUtils.WriteInt(stream, _bestRank);
		SerializeUtils.WriteInt(stream, _leftCount);
		SerializeUtils.WriteInt(stream, _buyTime);
		SerializeUtils.WriteInt(stream, _cdTime);
		SerializeUtils.WriteInt(stream, _totalWinCount);
	}

	public void Deserialize(Stream stream) {
		_rank = SerializeUtils.ReadInt(stream);
		_bestRank = SerializeUtils.ReadInt(stream);
		_leftCount = SerializeUtils.ReadInt(stream);
		_buyTime = SerializeUtils.ReadInt(stream);
		_cdTime = SerializeUtils.ReadInt(stream);
		_totalWinCount = SerializeUtils.ReadInt(stream);
	}

	public int Rank {
		get { return _rank; }
		set { _rank = value; }
	}
	public int BestRank {
		get { return _bestRank; }
		set { _bestRank = value; }
	}
	public int LeftCount {
		get { return _leftCount; }
		set { _leftCount = value; }
	}
	public int BuyTime {
		get { return _buyTime; }
		set { _buyTime = value; }
	}
	public int CdTime {
		get { return _cdTime; }
		set { _cdTime = value; }
	}
	public int TotalWinCount {
		get { return _totalWinCount; }
		set { _totalWinCount = value; }
	}
}
