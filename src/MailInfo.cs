/*
 * Wire record of one mail, and the unit MailMgr keeps in its list. Serialize writes the id, the
 * status, the three strings and the two long times, then the parameters and the attachments, each
 * list as a short count followed by its elements; Deserialize reads them back in that order.
 * MailMgr changes Status in place after the server confirms a read or a claim, so the object is
 * shared state, not a snapshot.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// One mail: id, status (MailInfo.MailStatus as an int), sender, subject and content (language ids when parsed), send time and validity in seconds, the parameters of the content and the attached items.
/// </summary>
public class MailInfo : IMessageSerialize {
	/// <summary>
	/// The values of Status; they number like the global MailStatus (New 0, read-and-taken 2).
	/// </summary>
	public enum MailStatus {
		New = 0,
		/// <summary>
		/// Only these two values are named here; MailMgr writes the read state from the global
		/// MailStatus.Readed, which this enum does not list.
		/// </summary>
		Received = 2,
	}

	private long _mailId;
	/// <summary>
	/// Kept as an int rather than as MailStatus, so every comparison in MailMgr casts the enum to
	/// int.
	/// </summary>
	private int _status;
	private string _senderName;
	private string _subject;
	private string _content;
	private long _sendTime;
	private long _validTime;
	private List<string> _mailParams = new List<string>();
	private List<ItemInfo> _attachInfo = new List<ItemInfo>();

	public MailInfo() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteLong(stream, _mailId);
		SerializeUtils.WriteInt(stream, _status);
		SerializeUtils.WriteString(stream, _senderName);
		SerializeUtils.WriteString(stream, _subject);
		SerializeUtils.WriteString(stream, _content);
		SerializeUtils.WriteLong(stream, _sendTime);
		SerializeUtils.WriteLong(stream, _validTime);
		// Parameters are plain strings, each sent through WriteString after a short count.
		SerializeUtils.WriteShort(stream, (short)_mailParams.Count);
		foreach (var element in _mailParams) {
			SerializeUtils.WriteString(stream, element);
		}
		SerializeUtils.WriteShort(stream, (short)_attachInfo.Count);
		foreach (var element in _attachInfo) {
			SerializeUtils.WriteBean(stream, element);
		}
	}

	public void Deserialize(Stream stream) {
		_mailId = SerializeUtils.ReadLong(stream);
		_status = SerializeUtils.ReadInt(stream);
		_senderName = SerializeUtils.ReadString(stream);
		_subject = SerializeUtils.ReadString(stream);
		_content = SerializeUtils.ReadString(stream);
		_sendTime = SerializeUtils.ReadLong(stream);
		_validTime = SerializeUtils.ReadLong(stream);
		_mailParams = new List<string>();
		int _mailParamsLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _mailParamsLength; i++) {
			_mailParams.Add(SerializeUtils.ReadString(stream));
		}
		_attachInfo = new List<ItemInfo>();
		int _attachInfoLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _attachInfoLength; i++) {
			_attachInfo.Add(SerializeUtils.ReadBean<ItemInfo>(stream));
		}
	}

	public long MailId {
		get { return _mailId; }
		set { _mailId = value; }
	}
	public int Status {
		get { return _status; }
		set { _status = value; }
	}
	public string SenderName {
		get { return _senderName; }
		set { _senderName = value; }
	}
	public string Subject {
		get { return _subject; }
		set { _subject = value; }
	}
	public string Content {
		get { return _content; }
		set { _content = value; }
	}
	public long SendTime {
		get { return _sendTime; }
		set { _sendTime = value; }
	}
	public long ValidTime {
		get { return _validTime; }
		set { _validTime = value; }
	}
	public List<string> GetMailParams() {
		return _mailParams;
	}
	public void SetMailParams(List<string> mailParams) {
		_mailParams = mailParams;
	}
	/// <summary>
	/// MailMgr reads attachments only through this getter, so an empty list here makes HasAttach
	/// false for the mail whatever its status.
	/// </summary>
	public List<ItemInfo> GetAttachInfo() {
		return _attachInfo;
	}
	public void SetAttachInfo(List<ItemInfo> attachInfo) {
		_attachInfo = attachInfo;
	}
}
