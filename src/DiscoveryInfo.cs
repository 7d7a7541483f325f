/*
 * Serializes the discovery state as three ints (discovery id, opened chest count, elapsed time),
 * then two short-counted int lists of hero ids: those sent out and those used today. Serialize and
 * Deserialize share this order, and Deserialize gives both lists fresh instances.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The discovery state: current discovery id, chests opened, time spent (milliseconds), heroes sent and heroes used today.
/// </summary>
public class DiscoveryInfo : IMessageSerialize {
	private int _discoveryId;
	private int _openedChestNum;
	/// <summary>
	/// Kept in milliseconds as an int, so 90000 is 90 seconds. An int of milliseconds tops out a
	/// little under 25 days.
	/// </summary>
	private int _discoveryTime;
	private List<int> _discoveryCharacters = new List<int>();
	private List<int> _discoveryTodayUsedCharacters = new List<int>();

	public DiscoveryInfo() {
	}

	public void Serialize(Stream stream) {
		SerializeUtils.WriteInt(stream, _discoveryId);
		SerializeUtils.WriteInt(stream, _openedChestNum);
		SerializeUtils.WriteInt(stream, _discoveryTime);
		// Each list is a short count followed by that many ints; an empty list writes just a zero
		// count.
		SerializeUtils.WriteShort(stream, (short)_discoveryCharacters.Count);
		foreach (var element in _discoveryCharacters) {
			SerializeUtils.WriteInt(stream, element);
		}
		SerializeUtils.WriteShort(stream, (short)_discoveryTodayUsedCharacters.Count);
		foreach (var element in _discoveryTodayUsedCharacters) {
			SerializeUtils.WriteInt(stream, element);
		}
	}

	public void Deserialize(Stream stream) {
		_discoveryId = SerializeUtils.ReadInt(stream);
		_openedChestNum = SerializeUtils.ReadInt(stream);
		_discoveryTime = SerializeUtils.ReadInt(stream);
		_discoveryCharacters = new List<int>();
		int _discoveryCharactersLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _discoveryCharactersLength; i++) {
			_discoveryCharacters.Add(SerializeUtils.ReadInt(stream));
		}
		_discoveryTodayUsedCharacters = new List<int>();
		int _discoveryTodayUsedCharactersLength = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _discoveryTodayUsedCharactersLength; i++) {
			_discoveryTodayUsedCharacters.Add(SerializeUtils.ReadInt(stream));
		}
	}

	public int DiscoveryId {
		get { return _discoveryId; }
		set { _discoveryId = value; }
	}
	public int OpenedChestNum {
		get { return _openedChestNum; }
		set { _openedChestNum = value; }
	}
	public int DiscoveryTime {
		get { return _discoveryTime; }
		set { _discoveryTime = value; }
	}
	public List<int> GetDiscoveryCharacters() {
		return _discoveryCharacters;
	}
	/// <summary>
	/// Both setters store the caller's list by reference. Passing null makes the next Serialize
	/// throw when it reads Count.
	/// </summary>
	public void SetDiscoveryCharacters(List<int> discoveryCharacters) {
		_discoveryCharacters = discoveryCharacters;
	}
	/// <summary>
	/// Returns the live list. Additions made by the caller go out on the next Serialize but are
	/// lost if Deserialize runs first.
	/// </summary>
	public List<int> GetDiscoveryTodayUsedCharacters() {
		return _discoveryTodayUsedCharacters;
	}
	public void SetDiscoveryTodayUsedCharacters(List<int> discoveryTodayUsedCharacters) {
		_discoveryTodayUsedCharacters = discoveryTodayUsedCharacters;
	}
}
