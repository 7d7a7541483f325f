using System.IO;

/// <summary>
/// Asks for the building reward refresh time; answered by ResGangBuildRewardRefreshMessage. Id 921161.
/// </summary>
public class ReqGangBuildRewardRefreshMessage : Message {
	public ReqGangBuildRewardRefreshMessage() {
	}

	public override void Serialize(Stream stream) {
	}

	public override void Deserialize(Stream stream) {
	}

	public override int GetId() {
		return 921161;
	}
}
