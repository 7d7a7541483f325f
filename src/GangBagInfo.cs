/*
 * Carries one bag between Serialize and Deserialize in a fixed field order: long bag id, int type,
 * long owner id, owner name string, then four ints for time left, copies taken, the player's own
 * taken value and the owner's health copies. Both methods must keep this order in step, since the
 * stream has no field names and a shift misreads every later value.
 */
using System.IO;

/// <summary>
/// A guild red-packet bag: id, type, owner, time left, copies taken, whether the player took one and the health copies left for the owner.
/// </summary>
public class GangBagInfo : IMessageSerialize {
	private long _bagId;
	private int _type;
	private long _owner;
	private string _ownerName;
	private int _surplusTime;
	private int _receivedCopy;
	private int _received;
	private int _ownerCanReceiveHealthCopy;

	public GangBagInfo() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteLong(stream, _bagId);
		SerializeUtils.WriteInt(stream, _type);
		SerializeUtils.WriteLong(stream, _owner);
		SerializeUtils.WriteString(stream, _ownerName);
		SerializeUtils.WriteInt(stream, _surplusTime);
		SerializeUtils.WriteInt(stream, _receivedCopy);
		SerializeUtils.WriteInt(stream, _received);
		SerializeUtils.WriteInt(stream, _ownerCanReceiveHealthCopy);
	}

	/// <summary>
	/// Owner and OwnerName are read as separate values, the long id first, so one is never derived
	/// from the other here.
	/// </summary>
	public void Deserialize(Stream stream) {
		_bagId = SerializeUtils.ReadLong(stream);
		_type = SerializeUtils.ReadInt(stream);
		_owner = SerializeUtils.ReadLong(stream);
		_ownerName = SerializeUtils.ReadString(stream);
		_surplusTime = SerializeUtils.ReadInt(stream);
		_receivedCopy = SerializeUtils.ReadInt(stream);
		_received = SerializeUtils.ReadInt(stream);
		_ownerCanReceiveHealthCopy = SerializeUtils.ReadInt(stream);
	}

	public long BagId {
		get { return _bagId; }
		set { _bagId = value; }
	}
	public int Type {
		get { return _type; }
		set { _type = value; }
	}
	public long Owner {
		get { return _owner; }
		set { _owner = value; }
	}
	public string OwnerName {
		get { return _ownerName; }
		set { _ownerName = value; }
	}
	public int SurplusTime {
		get { return _surplusTime; }
		set { _surplusTime = value; }
	}
	public int ReceivedCopy {
		get { return _receivedCopy; }
		set { _receivedCopy = value; }
	}
	/// <summary>
	/// Received travels as an int, and the shown code keeps whatever value arrives without checking
	/// it.
	/// </summary>
	public int Received {
		get { return _received; }
		set { _received = value; }
	}
	public int OwnerCanReceiveHealthCopy {
		get { return _ownerCanReceiveHealthCopy; }
		set { _ownerCanReceiveHealthCopy = value; }
	}
}
