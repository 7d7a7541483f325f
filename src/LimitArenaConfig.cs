/*
 * Holds one arena row: the Id key, Scene, Title and TimeLimit integers, and a character-type array
 * that ParseCharacterType fills by splitting semicolon-separated text through ConfigLoader.Split.
 */
using UnityEngine;

[System.Serializable]
public class LimitArenaConfig
{
	[SerializeField]
	private int _id;

	[SerializeField]
	private int _scene;

	[SerializeField]
	private int[] _characterType;

	[SerializeField]
	private int _title;

	[SerializeField]
	private int _timeLimit;

	public int Id
	{
		get
		{
			return this._id;
		}
		set
		{
			this._id = value;
		}
	}

	public int Scene
	{
		get
		{
			return this._scene;
		}
		set
		{
			this._scene = value;
		}
	}

	public int[] CharacterType
	{
		get
		{
			return this._characterType;
		}
		set
		{
			this._characterType = value;
		}
	}

	public int Title
	{
		get
		{
			return this._title;
		}
		set
		{
			this._title = value;
		}
	}

	public int TimeLimit
	{
		get
		{
			return this._timeLimit;
		}
		set
		{
			this._timeLimit = value;
		}
	}

	/// <summary>
	/// Each call replaces the whole array rather than appending to it.
	/// </summary>
	public void ParseCharacterType(string text)
	{
		this._characterType = ConfigLoader.Split(text, ';');
	}
}
