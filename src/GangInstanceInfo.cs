/*
 * Sends one instance as three ints, id, boss health and seconds until reset, then a short count
 * and that many GangInstanceDamageInfo beans. It forms the middle level of GangInstanceDetail's
 * nesting, holding the per-member damage entries.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// One guild instance: id, boss health, seconds until reset and the damage dealt by members.
/// </summary>
public class GangInstanceInfo : IMessageSerialize {
	private int _instanceId;
	private int _hp;
	private int _resetSec;
	private List<GangInstanceDamageInfo> _damageInfos = new List<GangInstanceDamageInfo>();

	public GangInstanceInfo() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _instanceId);
		SerializeUtils.WriteInt(stream, _hp);
		SerializeUtils.WriteInt(stream, _resetSec);
		// The count is cast to short, so it must stay at or below 32767 for the entries to line up
		// with it.
		SerializeUtils.WriteShort(stream, (short)_damageInfos.Count);
		foreach (var element in _damageInfos) {
			SerializeUtils.WriteBean(stream, element);
		}
	}

	public void Deserialize(Stream stream) {
		_instanceId = SerializeUtils.ReadInt(stream);
		_hp = SerializeUtils.ReadInt(stream);
		_resetSec = SerializeUtils.ReadInt(stream);
		_damageInfos = new List<GangInstanceDamageInfo>();
		int _damageInfosLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _damageInfosLength; i++) {
			_damageInfos.Add(SerializeUtils.ReadBean<GangInstanceDamageInfo>(stream));
		}
	}

	public int InstanceId {
		get { return _instanceId; }
		set { _instanceId = value; }
	}
	public int Hp {
		get { return _hp; }
		set { _hp = value; }
	}
	public int ResetSec {
		get { return _resetSec; }
		set { _resetSec = value; }
	}
	public List<GangInstanceDamageInfo> GetDamageInfos() {
		return _damageInfos;
	}
	/// <summary>
	/// SetDamageInfos stores the list given, not a copy, and Serialize reads its Count, so it must
	/// not be null.
	/// </summary>
	public void SetDamageInfos(List<GangInstanceDamageInfo> damageInfos) {
		_damageInfos = damageInfos;
	}
}
