/*
 * Carries the finished guild instance id and the highest instance id reached as two 32-bit ints,
 * InstanceId first. Both directions must keep that order, because the two values share one type.
 */
using System.IO;

/// <summary>
/// The guild instance InstanceId is finished; MaxInstanceId is the highest reached. Id 923261.
/// </summary>
public class ResGangInstanceFinishMessage : Message {
	private int _instanceId;
	private int _maxInstanceId;

	public ResGangInstanceFinishMessage() {
	}

	public override void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _instanceId);
		SerializeUtils.WriteInt(stream, _maxInstanceId);
	}

	public override void Deserialize(Stream stream) {
		_instanceId = SerializeUtils.ReadInt(stream);
		_maxInstanceId = SerializeUtils.ReadInt(stream);
	}

	public int InstanceId {
		get { return _instanceId; }
		set { _instanceId = value; }
	}
	public int MaxInstanceId {
		get { return _maxInstanceId; }
		set { _maxInstanceId = value; }
	}
	public override int GetId() {
		return 923261;
	}
}
