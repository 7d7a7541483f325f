/*
 * Carries one step between client and server as three parts in fixed order. First comes a short
 * count and that many int indexes, then the int score, then a short count and that many
 * PopElementInfo beans. Deserialize reads the parts in the order Serialize writes them, so the two
 * methods must change together.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// One step of a crush swap: the indexes cleared, the score it adds and the elements that fall in.
/// </summary>
public class PopStepInfo : IMessageSerialize {
	private List<int> _clearElementIndexList = new List<int>();
	private int _addScore;
	private List<PopElementInfo> _generatedElementList = new List<PopElementInfo>();

	public PopStepInfo() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteShort(stream, (short)_clearElementIndexList.Count);
		for (int i = 0; i < _clearElementIndexList.Count; i++) {
			SerializeUtils.WriteInt(stream, _clearElementIndexList[i]);
		}
		SerializeUtils.WriteInt(stream, _addScore);
		SerializeUtils.WriteShort(stream, (short)_generatedElementList.Count);
		for (int i = 0; i < _generatedElementList.Count; i++) {
			SerializeUtils.WriteBean(stream, _generatedElementList[i]);
		}
	}

	public void Deserialize(Stream stream) {
		// Both lists are recreated on each read, so a second Deserialize on one object never mixes
		// steps, and lists obtained earlier from the getters keep their old contents.
		_clearElementIndexList = new List<int>();
		int _clearElementIndexListLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _clearElementIndexListLength; i++) {
			_clearElementIndexList.Add(SerializeUtils.ReadInt(stream));
		}
		_addScore = SerializeUtils.ReadInt(stream);
		_generatedElementList = new List<PopElementInfo>();
		int _generatedElementListLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _generatedElementListLength; i++) {
			_generatedElementList.Add(SerializeUtils.ReadBean<PopElementInfo>(stream));
		}
	}

	/// <summary>
	/// Returns the live list, not a copy, so entries a caller adds or removes change what the next
	/// Serialize writes.
	/// </summary>
	public List<int> GetClearElementIndexList() {
		return _clearElementIndexList;
	}

	public int AddScore {
		get { return _addScore; }
		set { _addScore = value; }
	}

	public List<PopElementInfo> GetGeneratedElementList() {
		return _generatedElementList;
	}
}
