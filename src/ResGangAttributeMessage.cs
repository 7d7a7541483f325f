/*
 * Carries one guild attribute change as a pair of ints, type then value, kept in that order on the
 * wire.
 */
using System.IO;

/// <summary>
/// A new value of one guild attribute (AttributeType is a GangAttribute). Id 909263.
/// </summary>
public class ResGangAttributeMessage : Message {
	private int _attributeType;
	private int _value;

	public ResGangAttributeMessage() {
	}

	public override void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _attributeType);
		SerializeUtils.WriteInt(stream, _value);
	}

	/// <summary>
	/// Reads the type before the value, matching Serialize; what the value means depends on which
	/// attribute the type names.
	/// </summary>
	public override void Deserialize(Stream stream) {
		_attributeType = SerializeUtils.ReadInt(stream);
		_value = SerializeUtils.ReadInt(stream);
	}

	public int AttributeType {
		get { return _attributeType; }
		set { _attributeType = value; }
	}
	public int Value {
		get { return _value; }
		set { _value = value; }
	}
	public override int GetId() {
		return 909263;
	}
}
