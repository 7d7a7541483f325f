/*
 * Serializes a level difficulty id, then a short-counted list of star values as plain ints.
 * Deserialize reads them back in the same order into a fresh list.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// A cleared level difficulty and the evaluation stars won on it.
/// </summary>
public class ClearanceInfo : IMessageSerialize {
	private int _levelDifficultyId;
	private List<int> _evaluateStars = new List<int>();

	public ClearanceInfo() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _levelDifficultyId);
		// Each star is one int after the count. For example, a list [1, 2, 3] goes out as the id,
		// then 3, then 1, 2 and 3.
		SerializeUtils.WriteShort(stream, (short)_evaluateStars.Count);
		foreach (var element in _evaluateStars) {
			SerializeUtils.WriteInt(stream, element);
		}
	}

	public void Deserialize(Stream stream) {
		_levelDifficultyId = SerializeUtils.ReadInt(stream);
		_evaluateStars = new List<int>();
		int _evaluateStarsLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _evaluateStarsLength; i++) {
			_evaluateStars.Add(SerializeUtils.ReadInt(stream));
		}
	}

	public int LevelDifficultyId {
		get { return _levelDifficultyId; }
		set { _levelDifficultyId = value; }
	}
	public List<int> GetEvaluateStars() {
		return _evaluateStars;
	}
	/// <summary>
	/// Keeps the caller's list itself; a null list would make the next Serialize throw on Count.
	/// </summary>
	public void SetEvaluateStars(List<int> evaluateStars) {
		_evaluateStars = evaluateStars;
	}
}
