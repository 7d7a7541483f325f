using System.IO;

/// <summary>
/// Tells the server that the item ItemId has run out of time. Id 205260.
/// </summary>
public class ReqItemValidityOverMessage : Message {
	private int _itemId;

	public ReqItemValidityOverMessage() {
	}

	public override void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _itemId);
	}

	public override void Deserialize(Stream stream) {
		_itemId = SerializeUtils.ReadInt(stream);
	}

	public int ItemId {
		get { return _itemId; }
		set { _itemId = value; }
	}
	public override int GetId() {
		return 205260;
	}
}
