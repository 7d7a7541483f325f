/*
 * Carries the trial state as four scalars followed by a list. Serialize writes isOpen, the next
 * time, the period end time and the alert time, then a short count and one int per price.
 * Deserialize reads the fields in exactly this order, so a change to either method must be made in
 * the other as well.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The Ichigo trial state: open (1), the next start and this period's end as text, the warning time and
/// the prices of extra runs. Id 913260.
/// </summary>
public class ResIchigoTrialBaseInfoMessage : Message {
	private int _isOpen;
	private string _nextTime;
	private string _thisPeriodEndTime;
	private int _timeAlert;
	/// <summary>
	/// Holds one int per extra-run price. The getter hands out this live list, and callers fill it
	/// before Serialize.
	/// </summary>
	private List<int> _buyTimeList = new List<int>();

	public ResIchigoTrialBaseInfoMessage() {
	}

	public override void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _isOpen);
		SerializeUtils.WriteString(stream, _nextTime);
		SerializeUtils.WriteString(stream, _thisPeriodEndTime);
		SerializeUtils.WriteInt(stream, _timeAlert);
		// The count goes first as a short and is followed by one int per entry. For example,
		// prices [10, 20] are written as 2, then 10, then 20.
		SerializeUtils.WriteShort(stream, (short)_buyTimeList.Count);
		foreach (var element in _buyTimeList) {
			SerializeUtils.WriteInt(stream, element);
		}
	}

	public override void Deserialize(Stream stream) {
		_isOpen = SerializeUtils.ReadInt(stream);
		_nextTime = SerializeUtils.ReadString(stream);
		_thisPeriodEndTime = SerializeUtils.ReadString(stream);
		_timeAlert = SerializeUtils.ReadInt(stream);
		// The list is rebuilt before reading, so a list fetched earlier through GetBuyTimeList is
		// not updated.
		_buyTimeList = new List<int>();
		int _buyTimeListLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _buyTimeListLength; i++) {
			_buyTimeList.Add(SerializeUtils.ReadInt(stream));
		}
	}

	public int IsOpen {
		get { return _isOpen; }
		set { _isOpen = value; }
	}
	public string NextTime {
		get { return _nextTime; }
		set { _nextTime = value; }
	}
	public string ThisPeriodEndTime {
		get { return _thisPeriodEndTime; }
		set { _thisPeriodEndTime = value; }
	}
	public int TimeAlert {
		get { return _timeAlert; }
		set { _timeAlert = value; }
	}
	public List<int> GetBuyTimeList() {
		return _buyTimeList;
	}
	public override int GetId() {
		return 913260;
	}
}
