/*
 * Carries one new guild log entry as a single GangEventInfo bean; the message adds no fields
 * around it, so the bean is the whole body.
 */
using System.IO;

/// <summary>
/// One new guild log entry. Id 909267.
/// </summary>
public class ResGangLogMessage : Message {
	private GangEventInfo _eventInfo = new GangEventInfo();

	public ResGangLogMessage() {
	}

	public override void Serialize(Stream stream) {
		SerializeUtils.WriteBean(stream, _eventInfo);
	}

	public override void Deserialize(Stream stream) {
		_eventInfo = SerializeUtils.ReadBean<GangEventInfo>(stream);
	}

	public GangEventInfo EventInfo {
		get { return _eventInfo; }
		set { _eventInfo = value; }
	}
	public override int GetId() {
		return 909267;
	}
}
