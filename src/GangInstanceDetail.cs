/*
 * Sends the guild's instance state as the current instance id followed by a short-counted list of
 * GangInstanceInfo beans, each carrying its own nested damage list. GangDetailInfo writes this
 * record between its events and its bags.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The guild's instances: the current one and the state of each.
/// </summary>
public class GangInstanceDetail : IMessageSerialize {
	private int _instanceId;
	private List<GangInstanceInfo> _instanceInfos = new List<GangInstanceInfo>();

	public GangInstanceDetail() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _instanceId);
		SerializeUtils.WriteShort(stream, (short)_instanceInfos.Count);
		for (int i = 0; i < _instanceInfos.Count; i++) {
			SerializeUtils.WriteBean(stream, _instanceInfos[i]);
		}
	}

	public void Deserialize(Stream stream) {
		_instanceId = SerializeUtils.ReadInt(stream);
		// A new list replaces the old one, so a list taken earlier from GetInstanceInfos no longer
		// tracks this object.
		_instanceInfos = new List<GangInstanceInfo>();
		int _instanceInfosLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _instanceInfosLength; i++) {
			_instanceInfos.Add(SerializeUtils.ReadBean<GangInstanceInfo>(stream));
		}
	}

	public int InstanceId {
		get { return _instanceId; }
		set { _instanceId = value; }
	}

	public List<GangInstanceInfo> GetInstanceInfos() {
		return _instanceInfos;
	}
}
