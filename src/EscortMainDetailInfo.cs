/*
 * Carries the escort state through a stream: ten ints, then the EscortSpecial string, then three
 * short-counted lists (reward beans, used hero ids and the fighted list). Serialize and
 * Deserialize walk the same order, so a field added to one must go at the same place in the other.
 * The getters and setters only hold values between calls, and the list accessors share the lists
 * themselves.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The player's escort state: star of the cargo, escorts and refreshes left, costs, times, reward ratio, rewards and the heroes used.
/// </summary>
public class EscortMainDetailInfo : IMessageSerialize {
	private int _starNum;
	private int _escortOverNum;
	private int _chargeOverNum;
	private int _allStartCost;
	private int _onceCost;
	private int _clearChargeTimeCost;
	private int _clearEscortTime;
	private int _totalTime;
	private int _rewardRatio;
	private int _robAllNumber;
	/// <summary>
	/// The only string field, passed through as is.
	/// </summary>
	private string _escortSpecial;
	private List<EscortRewardBase> _rewardBase = new List<EscortRewardBase>();
	private List<int> _usedCharactes = new List<int>();
	private List<int> _fightedList = new List<int>();

	public EscortMainDetailInfo() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _starNum);
		SerializeUtils.WriteInt(stream, _escortOverNum);
		SerializeUtils.WriteInt(stream, _chargeOverNum);
		SerializeUtils.WriteInt(stream, _allStartCost);
		SerializeUtils.WriteInt(stream, _onceCost);
		SerializeUtils.WriteInt(stream, _clearChargeTimeCost);
		SerializeUtils.WriteInt(stream, _clearEscortTime);
		SerializeUtils.WriteInt(stream, _totalTime);
		SerializeUtils.WriteInt(stream, _rewardRatio);
		SerializeUtils.WriteInt(stream, _robAllNumber);
		// The string is written after all ten ints, so the reader must have consumed exactly those
		// ten before reading it.
		SerializeUtils.WriteString(stream, _escortSpecial);
		// Each list count is cast to short, so a list longer than 32767 would not round-trip, and
		// a null list throws on Count.
		SerializeUtils.WriteShort(stream, (short)_rewardBase.Count);
		foreach (var element in _rewardBase) {
			SerializeUtils.WriteBean(stream, element);
		}
		SerializeUtils.WriteShort(stream, (short)_usedCharactes.Count);
		foreach (var element in _usedCharactes) {
			SerializeUtils.WriteInt(stream, element);
		}
		SerializeUtils.WriteShort(stream, (short)_fightedList.Count);
		foreach (var element in _fightedList) {
			SerializeUtils.WriteInt(stream, element);
		}
	}

	public void Deserialize(Stream stream) {
		_starNum = SerializeUtils.ReadInt(stream);
		_escortOverNum = SerializeUtils.ReadInt(stream);
		_chargeOverNum = SerializeUtils.ReadInt(stream);
		_allStartCost = SerializeUtils.ReadInt(stream);
		_onceCost = SerializeUtils.ReadInt(stream);
		_clearChargeTimeCost = SerializeUtils.ReadInt(stream);
		_clearEscortTime = SerializeUtils.ReadInt(stream);
		_totalTime = SerializeUtils.ReadInt(stream);
		_rewardRatio = SerializeUtils.ReadInt(stream);
		_robAllNumber = SerializeUtils.ReadInt(stream);
		_escortSpecial = SerializeUtils.ReadString(stream);
		// Each list is replaced with a new instance before filling, so references obtained earlier
		// through the getters keep their old contents.
		_rewardBase = new List<EscortRewardBase>();
		// A zero count leaves an empty list, never null, so the result can be iterated without a
		// null check.
		int _rewardBaseLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _rewardBaseLength; i++) {
			_rewardBase.Add(SerializeUtils.ReadBean<EscortRewardBase>(stream));
		}
		_usedCharactes = new List<int>();
		int _usedCharactesLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _usedCharactesLength; i++) {
			_usedCharactes.Add(SerializeUtils.ReadInt(stream));
		}
		_fightedList = new List<int>();
		int _fightedListLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _fightedListLength; i++) {
			_fightedList.Add(SerializeUtils.ReadInt(stream));
		}
	}

	public int StarNum {
		get { return _starNum; }
		set { _starNum = value; }
	}
	public int EscortOverNum {
		get { return _escortOverNum; }
		set { _escortOverNum = value; }
	}
	public int ChargeOverNum {
		get { return _chargeOverNum; }
		set { _chargeOverNum = value; }
	}
	public int AllStartCost {
		get { return _allStartCost; }
		set { _allStartCost = value; }
	}
	public int OnceCost {
		get { return _onceCost; }
		set { _onceCost = value; }
	}
	public int ClearChargeTimeCost {
		get { return _clearChargeTimeCost; }
		set { _clearChargeTimeCost = value; }
	}
	public int ClearEscortTime {
		get { return _clearEscortTime; }
		set { _clearEscortTime = value; }
	}
	public int TotalTime {
		get { return _totalTime; }
		set { _totalTime = value; }
	}
	public int RewardRatio {
		get { return _rewardRatio; }
		set { _rewardRatio = value; }
	}
	public int RobAllNumber {
		get { return _robAllNumber; }
		set { _robAllNumber = value; }
	}
	public string EscortSpecial {
		get { return _escortSpecial; }
		set { _escortSpecial = value; }
	}
	/// <summary>
	/// Returns the live list; changes made through it show up in the next Serialize.
	/// </summary>
	public List<EscortRewardBase> GetRewardBase() {
		return _rewardBase;
	}
	/// <summary>
	/// Stores the caller's list by reference, not a copy, so changing it afterwards also changes
	/// what this object serializes.
	/// </summary>
	public void SetRewardBase(List<EscortRewardBase> rewardBase) {
		_rewardBase = rewardBase;
	}
	public List<int> GetUsedCharactes() {
		return _usedCharactes;
	}
	public void SetUsedCharactes(List<int> usedCharactes) {
		_usedCharactes = usedCharactes;
	}
	public List<int> GetFightedList() {
		return _fightedList;
	}
	public void SetFightedList(List<int> fightedList) {
		_fightedList = fightedList;
	}
}
