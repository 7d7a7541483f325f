/*
 * Carries a single string, Context, as the whole body. Serialize writes it and Deserialize reads
 * it back through the SerializeUtils string calls, with nothing before or after.
 */
using System.IO;

/// <summary>
/// The GM's answer to the player's suggestion. Id 918261.
/// </summary>
public class ResGmSuggestToPlayerMessage : Message {
	private string _context;

	public ResGmSuggestToPlayerMessage() {
	}

	public override void Serialize(Stream stream) {
		SerializeUtils.WriteString(stream, _context);
	}

	public override void Deserialize(Stream stream) {
		_context = SerializeUtils.ReadString(stream);
	}

	public string Context {
		get { return _context; }
		set { _context = value; }
	}
	public override int GetId() {
		return 918261;
	}
}
