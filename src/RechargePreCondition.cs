using System.IO;

/// <summary>
/// The condition to buy a recharge commodity: its type (PurchasePrecondition) and value.
/// </summary>
public class RechargePreCondition : IMessageSerialize {
	private int _type;
	private int _condition;

	public RechargePreCondition() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _type);
		SerializeUtils.WriteInt(stream, _condition);
	}

	public void Deserialize(Stream stream) {
		_type = SerializeUtils.ReadInt(stream);
		_condition = SerializeUtils.ReadInt(stream);
	}

	public int Type {
		get { return _type; }
		set { _type = value; }
	}
	public int Condition {
		get { return _condition; }
		set { _condition = value; }
	}
}
