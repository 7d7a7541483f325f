/*
 * Sends one guild's list entry as a flat record: two long ids, the guild and captain names, the
 * captain's long offline time, seven ints, and finally the notice string. Serialize and
 * Deserialize use the same order, and this record is also nested at the head of GangDetailInfo, so
 * a field change here moves every later value in that parent stream as well.
 */
using System.IO;

/// <summary>
/// A guild as shown in lists: ids, name, captain, level, member count, activity, flag, notice and the apply settings.
/// </summary>
public class GangInfo : IMessageSerialize {
	/// <summary>
	/// GangId and QueryId are separate longs on the wire; the shown code never derives one from the
	/// other.
	/// </summary>
	private long _gangId;
	private long _queryId;
	private string _name;
	private string _captainName;
	private long _captainOfflineTime;
	private int _gangLevel;
	private int _num;
	private int _active;
	private int _dayActive;
	private int _flag;
	private int _applyFlag;
	private int _applyed;
	private string _notice;

	public GangInfo() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteLong(stream, _gangId);
		SerializeUtils.WriteLong(stream, _queryId);
		SerializeUtils.WriteString(stream, _name);
		SerializeUtils.WriteString(stream, _captainName);
		SerializeUtils.WriteLong(stream, _captainOfflineTime);
		// The seven ints GangLevel, Num, Active, DayActive, Flag, ApplyFlag and Applyed follow in
		// this order and must be read back in the same order, since nothing in the stream marks
		// which is which.
		SerializeUtils.WriteInt(stream, _gangLevel);
		SerializeUtils.WriteInt(stream, _num);
		SerializeUtils.WriteInt(stream, _active);
		SerializeUtils.WriteInt(stream, _dayActive);
		SerializeUtils.WriteInt(stream, _flag);
		SerializeUtils.WriteInt(stream, _applyFlag);
		SerializeUtils.WriteInt(stream, _applyed);
		// Notice is the last value of the record, after all the fixed-type fields.
		SerializeUtils.WriteString(stream, _notice);
	}

	/// <summary>
	/// Every field is overwritten, so reusing one instance for several reads leaves no value from a
	/// previous guild.
	/// </summary>
	public void Deserialize(Stream stream) {
		_gangId = SerializeUtils.ReadLong(stream);
		_queryId = SerializeUtils.ReadLong(stream);
		_name = SerializeUtils.ReadString(stream);
		_captainName = SerializeUtils.ReadString(stream);
		_captainOfflineTime = SerializeUtils.ReadLong(stream);
		_gangLevel = SerializeUtils.ReadInt(stream);
		_num = SerializeUtils.ReadInt(stream);
		_active = SerializeUtils.ReadInt(stream);
		_dayActive = SerializeUtils.ReadInt(stream);
		_flag = SerializeUtils.ReadInt(stream);
		_applyFlag = SerializeUtils.ReadInt(stream);
		_applyed = SerializeUtils.ReadInt(stream);
		_notice = SerializeUtils.ReadString(stream);
	}

	public long GangId {
		get { return _gangId; }
		set { _gangId = value; }
	}
	public long QueryId {
		get { return _queryId; }
		set { _queryId = value; }
	}
	public string Name {
		get { return _name; }
		set { _name = value; }
	}
	public string CaptainName {
		get { return _captainName; }
		set { _captainName = value; }
	}
	public long CaptainOfflineTime {
		get { return _captainOfflineTime; }
		set { _captainOfflineTime = value; }
	}
	public int GangLevel {
		get { return _gangLevel; }
		set { _gangLevel = value; }
	}
	public int Num {
		get { return _num; }
		set { _num = value; }
	}
	public int Active {
		get { return _active; }
		set { _active = value; }
	}
	public int DayActive {
		get { return _dayActive; }
		set { _dayActive = value; }
	}
	public int Flag {
		get { return _flag; }
		set { _flag = value; }
	}
	public int ApplyFlag {
		get { return _applyFlag; }
		set { _applyFlag = value; }
	}
	public int Applyed {
		get { return _applyed; }
		set { _applyed = value; }
	}
	public string Notice {
		get { return _notice; }
		set { _notice = value; }
	}
}
