/*
 * Sends one log entry as an int type, a long time and a short-counted list of strings, reading
 * them back in that order. The list is reachable only through GetEventParams, which hands out the
 * stored list, and Deserialize swaps in a new list rather than clearing the old one.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// One guild log entry: EventType is a GangLogConfig id, its parameters fill the description text.
/// </summary>
public class GangEventInfo : IMessageSerialize {
	private int _eventType;
	private long _eventTime;
	private List<string> _eventParams = new List<string>();

	public GangEventInfo() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _eventType);
		SerializeUtils.WriteLong(stream, _eventTime);
		// The parameter count is cast to short, so more than 32767 strings would not round-trip.
		SerializeUtils.WriteShort(stream, (short)_eventParams.Count);
		for (int i = 0; i < _eventParams.Count; i++) {
			SerializeUtils.WriteString(stream, _eventParams[i]);
		}
	}

	public void Deserialize(Stream stream) {
		_eventType = SerializeUtils.ReadInt(stream);
		_eventTime = SerializeUtils.ReadLong(stream);
		_eventParams = new List<string>();
		int _eventParamsLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _eventParamsLength; i++) {
			_eventParams.Add(SerializeUtils.ReadString(stream));
		}
	}

	public int EventType {
		get { return _eventType; }
		set { _eventType = value; }
	}

	public long EventTime {
		get { return _eventTime; }
		set { _eventTime = value; }
	}

	public List<string> GetEventParams() {
		return _eventParams;
	}
}
