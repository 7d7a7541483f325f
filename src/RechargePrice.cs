using System.IO;

/// <summary>
/// The price of a recharge commodity: type (1 = real money, 2 = soul) and amount.
/// </summary>
public class RechargePrice : IMessageSerialize {
	private int _priceType;
	private int _priceCount;

	public RechargePrice() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _priceType);
		SerializeUtils.WriteInt(stream, _priceCount);
	}

	public void Deserialize(Stream stream) {
		_priceType = SerializeUtils.ReadInt(stream);
		_priceCount = SerializeUtils.ReadInt(stream);
	}

	public int PriceType {
		get { return _priceType; }
		set { _priceType = value; }
	}
	public int PriceCount {
		get { return _priceCount; }
		set { _priceCount = value; }
	}
}
