/*
 * Carries a GM announcement as a string and two ints, which Serialize and Deserialize handle in
 * one fixed order: content, scroll flag, priority.
 */
using System.IO;

/// <summary>
/// An announcement from the GM; Socroll 1 also rolls it on screen with the priority Priority. Id
/// 918260.
/// </summary>
public class ResGMAnnouncementIMMessage : Message {
	private string _content;
	private int _socroll;
	private int _priority;

	public ResGMAnnouncementIMMessage() {
	}

	public override void Serialize(Stream stream) {
		SerializeUtils.WriteString(stream, _content);
		SerializeUtils.WriteInt(stream, _socroll);
		SerializeUtils.WriteInt(stream, _priority);
	}

	/// <summary>
	/// Reads the fields back in the order Serialize wrote them, so a change to one method needs the
	/// same change in the other.
	/// </summary>
	public override void Deserialize(Stream stream) {
		_content = SerializeUtils.ReadString(stream);
		_socroll = SerializeUtils.ReadInt(stream);
		_priority = SerializeUtils.ReadInt(stream);
	}

	public string Content {
		get { return _content; }
		set { _content = value; }
	}
	public int Socroll {
		get { return _socroll; }
		set { _socroll = value; }
	}
	public int Priority {
		get { return _priority; }
		set { _priority = value; }
	}
	public override int GetId() {
		return 918260;
	}
}
