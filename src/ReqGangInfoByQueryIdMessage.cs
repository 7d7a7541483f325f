using System.IO;

/// <summary>
/// Looks a guild up by its public query id; answered by ResGangInfoByGangIdMessage. Id 909166.
/// </summary>
public class ReqGangInfoByQueryIdMessage : Message {
	private long _queryId;

	public ReqGangInfoByQueryIdMessage() {
	}

	public override void Serialize(Stream stream) {
		SerializeUtils.WriteLong(stream, _queryId);
	}

	public override void Deserialize(Stream stream) {
		_queryId = SerializeUtils.ReadLong(stream);
	}

	public long QueryId {
		get { return _queryId; }
		set { _queryId = value; }
	}
	public override int GetId() {
		return 909166;
	}
}
