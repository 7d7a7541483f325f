/*
 * Carries one ability id and its level as two ints, written and read in that order; the properties
 * only expose the fields.
 */
using System.IO;

/// <summary>
/// One soul ability of a hero and its level.
/// </summary>
public class SoulAbilityInfo : IMessageSerialize {
	private int _id;
	private int _soulAbilityLevel;

	public SoulAbilityInfo() {
	}

	public void Serialize(Stream stream) {
		// Id goes first, and Deserialize depends on this order.
		SerializeUtils.WriteInt(stream, _id);
		SerializeUtils.WriteInt(stream, _soulAbilityLevel);
	}

	public void Deserialize(Stream stream) {
		_id = SerializeUtils.ReadInt(stream);
		_soulAbilityLevel = SerializeUtils.ReadInt(stream);
	}

	public int Id {
		get { return _id; }
		set { _id = value; }
	}
	public int SoulAbilityLevel {
		get { return _soulAbilityLevel; }
		set { _soulAbilityLevel = value; }
	}
}
