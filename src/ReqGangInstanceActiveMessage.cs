/*
 * Carries one instance id as an int, the whole body of the request; Serialize and Deserialize each
 * touch only that field.
 */
using System.IO;

/// <summary>
/// Opens the guild instance InstanceId. Id 923160.
/// </summary>
public class ReqGangInstanceActiveMessage : Message {
	private int _instanceId;

	public ReqGangInstanceActiveMessage() {
	}

	public override void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _instanceId);
	}

	public override void Deserialize(Stream stream) {
		_instanceId = SerializeUtils.ReadInt(stream);
	}

	public int InstanceId {
		get { return _instanceId; }
		set { _instanceId = value; }
	}
	public override int GetId() {
		return 923160;
	}
}
