using System.IO;

/// <summary>
/// Takes the resource download reward; answered by ResGetResourceUpdateRewardMessage. Id 803260.
/// </summary>
public class ReqGetResourceUpdateRewardMessage : Message {
	public ReqGetResourceUpdateRewardMessage() {
	}

	public override void Serialize(Stream stream) {
	}

	public override void Deserialize(Stream stream) {
	}

	public override int GetId() {
		return 803260;
	}
}
