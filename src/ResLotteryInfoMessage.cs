/*
 * Carries one LotteryInfo bean as its whole body. Serialize writes the field, and Deserialize
 * replaces it with the bean it reads, so older references keep the previous state.
 */
using System.IO;

/// <summary>
/// The player's lottery state. Id 927260.
/// </summary>
public class ResLotteryInfoMessage : Message {
	private LotteryInfo _lotteryInfo = new LotteryInfo();

	public ResLotteryInfoMessage() {
	}

	public override void Serialize(Stream stream) {
		SerializeUtils.WriteBean(stream, _lotteryInfo);
	}

	public override void Deserialize(Stream stream) {
		_lotteryInfo = SerializeUtils.ReadBean<LotteryInfo>(stream);
	}

	public LotteryInfo LotteryInfo {
		get { return _lotteryInfo; }
		set { _lotteryInfo = value; }
	}
	public override int GetId() {
		return 927260;
	}
}
