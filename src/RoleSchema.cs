/*
 * Holds one serializable role row made of integer ids and four IdPair arrays. Each Parse method
 * hands its text to ConfigLoader.ParseArrayOfStruct and stores the array that comes back in the
 * field. RoleSchemas keys these rows by Id, so Id must be unique within one loaded set.
 */
using System;
using UnityEngine;

[Serializable]
public class RoleSchema
{
	[SerializeField]
	private int _id;
	
	[SerializeField]
	private IdPair[] _rolePortrait;
	
	[SerializeField]
	private IdPair[] _roleSpecialPortait;
	
	[SerializeField]
	private int _maxDating;
	
	[SerializeField]
	private IdPair[] _needItem;
	
	[SerializeField]
	private int _buffId;
	
	[SerializeField]
	private IdPair[] _lotteryList;
	
	[SerializeField]
	private int _unlockBuffId;
	
	public RoleSchema ()
	{
	}
	
	public int Id {
		get {
			return _id;
		}
		set {
			_id = value;
		}
	}
	
	public IdPair[] RolePortrait {
		get {
			return _rolePortrait;
		}
		set {
			_rolePortrait = value;
		}
	}
	
	public IdPair[] RoleSpecialPortait {
		get {
			return _roleSpecialPortait;
		}
		set {
			_roleSpecialPortait = value;
		}
	}
	
	public int MaxDating {
		get {
			return _maxDating;
		}
		set {
			_maxDating = value;
		}
	}
	
	public IdPair[] NeedItem {
		get {
			return _needItem;
		}
		set {
			_needItem = value;
		}
	}
	
	public int BuffId {
		get {
			return _buffId;
		}
		set {
			_buffId = value;
		}
	}
	
	public IdPair[] LotteryList {
		get {
			return _lotteryList;
		}
		set {
			_lotteryList = value;
		}
	}
	
	public int UnlockBuffId {
		get {
			return _unlockBuffId;
		}
		set {
			_unlockBuffId = value;
		}
	}
	
	/// <summary>
	/// Each call overwrites the field instead of appending, so after two calls only the second
	/// text's entries remain.
	/// </summary>
	public void ParseRolePortrait (string text)
	{
		_rolePortrait = ConfigLoader.ParseArrayOfStruct<IdPair>(text);
	}

	public void ParseRoleSpecialPortait (string text)
	{
		_roleSpecialPortait = ConfigLoader.ParseArrayOfStruct<IdPair>(text);
	}

	public void ParseNeedItem (string text)
	{
		_needItem = ConfigLoader.ParseArrayOfStruct<IdPair>(text);
	}

	public void ParseLotteryList (string text)
	{
		_lotteryList = ConfigLoader.ParseArrayOfStruct<IdPair>(text);
	}
}
