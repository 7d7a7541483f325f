/*
 * Round-trips one equipment as four ints (equipment id, level, stage, growth level) in the order
 * Serialize and Deserialize share. CharacterEquipInfo and CharacterInfos embed it as list items.
 */
using System.IO;

/// <summary>
/// One equipment of a hero: id, level, rank and growth.
/// </summary>
public class EquipInfo : IMessageSerialize {
	private int _equipmentId;
	private int _level;
	private int _stage;
	private int _growthLevel;

	public EquipInfo() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _equipmentId);
		SerializeUtils.WriteInt(stream, _level);
		SerializeUtils.WriteInt(stream, _stage);
		SerializeUtils.WriteInt(stream, _growthLevel);
	}

	/// <summary>
	/// Reads exactly the four fields Serialize writes, so within a list the next bean begins where
	/// this one stops.
	/// </summary>
	public void Deserialize(Stream stream) {
		_equipmentId = SerializeUtils.ReadInt(stream);
		_level = SerializeUtils.ReadInt(stream);
		_stage = SerializeUtils.ReadInt(stream);
		_growthLevel = SerializeUtils.ReadInt(stream);
	}

	public int EquipmentId {
		get { return _equipmentId; }
		set { _equipmentId = value; }
	}
	public int Level {
		get { return _level; }
		set { _level = value; }
	}
	public int Stage {
		get { return _stage; }
		set { _stage = value; }
	}
	public int GrowthLevel {
		get { return _growthLevel; }
		set { _growthLevel = value; }
	}
}
