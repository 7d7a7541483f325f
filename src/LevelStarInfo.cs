using System.IO;

/// <summary>
/// The star info of a level; nothing of it is read yet, so it carries no fields.
/// </summary>
public class LevelStarInfo : IMessageSerialize {

	public LevelStarInfo() {
	}

	public void Serialize(Stream stream) {
	}

	public void Deserialize(Stream stream) {
	}
}
