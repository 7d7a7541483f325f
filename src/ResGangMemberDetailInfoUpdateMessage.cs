/*
 * Carries one member's details: the 64-bit member id, followed by five 32-bit ints for VIP level,
 * total activity, activity count, guild experience and building points. The five ints share one
 * type, so on the wire they differ only by position. Serialize and Deserialize list them in the
 * same order; reordering either side alone would shift every later value into the wrong property.
 */
using System.IO;

/// <summary>
/// One member's details. Id 909271.
/// </summary>
public class ResGangMemberDetailInfoUpdateMessage : Message {
	/// <summary>
	/// Tells which member the five values that follow belong to.
	/// </summary>
	private long _memberId;
	private int _vipLevel;
	private int _totalActive;
	private int _activityTimes;
	private int _gangExp;
	private int _gangBuildPoint;

	public ResGangMemberDetailInfoUpdateMessage() {
	}

	public override void Serialize(Stream stream) {
		SerializeUtils.WriteLong(stream, _memberId);
		SerializeUtils.WriteInt(stream, _vipLevel);
		SerializeUtils.WriteInt(stream, _totalActive);
		SerializeUtils.WriteInt(stream, _activityTimes);
		SerializeUtils.WriteInt(stream, _gangExp);
		SerializeUtils.WriteInt(stream, _gangBuildPoint);
	}

	public override void Deserialize(Stream stream) {
		_memberId = SerializeUtils.ReadLong(stream);
		_vipLevel = SerializeUtils.ReadInt(stream);
		_totalActive = SerializeUtils.ReadInt(stream);
		_activityTimes = SerializeUtils.ReadInt(stream);
		_gangExp = SerializeUtils.ReadInt(stream);
		_gangBuildPoint = SerializeUtils.ReadInt(stream);
	}

	public long MemberId {
		get { return _memberId; }
		set { _memberId = value; }
	}
	public int VipLevel {
		get { return _vipLevel; }
		set { _vipLevel = value; }
	}
	public int TotalActive {
		get { return _totalActive; }
		set { _totalActive = value; }
	}
	public int ActivityTimes {
		get { return _activityTimes; }
		set { _activityTimes = value; }
	}
	public int GangExp {
		get { return _gangExp; }
		set { _gangExp = value; }
	}
	public int GangBuildPoint {
		get { return _gangBuildPoint; }
		set { _gangBuildPoint = value; }
	}
	public override int GetId() {
		return 909271;
	}
}
