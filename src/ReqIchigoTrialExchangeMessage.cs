/*
 * Sends the chosen commodity id as one int, the message's only field; Deserialize reads that int
 * back, so the body is a single WriteInt.
 */
using System.IO;

/// <summary>
/// Exchanges the Ichigo trial commodity CommodityId. Id 913161.
/// </summary>
public class ReqIchigoTrialExchangeMessage : Message {
	private int _commodityId;

	public ReqIchigoTrialExchangeMessage() {
	}

	public override void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _commodityId);
	}

	public override void Deserialize(Stream stream) {
		_commodityId = SerializeUtils.ReadInt(stream);
	}

	public int CommodityId {
		get { return _commodityId; }
		set { _commodityId = value; }
	}
	public override int GetId() {
		return 913161;
	}
}
