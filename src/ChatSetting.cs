/*
 * Holds the chat setting rows and a table of them keyed by ConfigID. The table fills its
 * dictionary through ConfigLoader or from the serialized list, and copies the rows back into that
 * list before serialization. The world interval column is parsed into IdPair structs.
 */
using System.Collections.Generic;
using UnityEngine;

[System.SerializableAttribute]
public class ChatSetting
{
	[UnityEngine.SerializeField]
	private int _configID;
	public int ConfigID{ get {return _configID;}set { this._configID = value;} }

	[UnityEngine.SerializeField]
	private int _needFinishLevel;
	public int NeedFinishLevel{ get {return _needFinishLevel;}set { this._needFinishLevel = value;} }

	[UnityEngine.SerializeField]
	private int _messageAmount;
	public int MessageAmount{ get {return _messageAmount;}set { this._messageAmount = value;} }

	[UnityEngine.SerializeField]
	private int _character;
	public int Character{ get {return _character;}set { this._character = value;} }

	/// <summary>
	/// Filled by ParseWorldSpokesmanInterval.
	/// </summary>
	[UnityEngine.SerializeField]
	private IdPair[] _worldSpokesmanInterval;
	public IdPair[] WorldSpokesmanInterval{ get {return _worldSpokesmanInterval;}set { this._worldSpokesmanInterval = value;} }

	[UnityEngine.SerializeField]
	private int _gangSpokesmanInterval;
	public int GangSpokesmanInterval{ get {return _gangSpokesmanInterval;}set { this._gangSpokesmanInterval = value;} }

	/// <summary>
	/// Parses the column text into IdPair structs through ConfigLoader.ParseArrayOfStruct and
	/// replaces any earlier array.
	/// </summary>
	public void ParseWorldSpokesmanInterval(string text)
	{
		_worldSpokesmanInterval = ConfigLoader.ParseArrayOfStruct<IdPair>(text);
	}
}


/// <summary>
/// Indexes ChatSetting rows by ConfigID, with the list kept only as the serialized copy.
/// </summary>
[System.Serializable]
public class ChatSettings
{
    private Dictionary<int, ChatSetting> _configs;
    [UnityEngine.SerializeField]
    private List<ChatSetting> _configList;

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, ChatSetting>(path, "ConfigID");
    }

    /// <summary>
    /// Returns null for an unknown id and logs a warning only when Global.DEBUG is set.
    /// </summary>
    public ChatSetting GetConfigById(int id)
    {
        ChatSetting config = null;
        _configs.TryGetValue(id, out config);
        if (config == null && Global.DEBUG)
        {
            Debug.LogWarning("Failed to find ChatSetting config for: " + id);
        }
        return config;
    }

    /// <summary>
    /// Does the same lookup as GetConfigById but without any logging.
    /// </summary>
    public ChatSetting FindConfigById(int id)
    {
        ChatSetting config = null;
        _configs.TryGetValue(id, out config);
        return config;
    }

    public Dictionary<int, ChatSetting> Configs
    {
        get { return _configs; }
    }

    /// <summary>
    /// Rebuilds the dictionary from the list; a duplicate ConfigID makes Dictionary.Add throw.
    /// </summary>
    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, ChatSetting>();
        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].ConfigID, _configList[i]);
        }
    }
    public void OnBeforeSerialize()
    {
        _configList = new List<ChatSetting>();
        _configList.AddRange(_configs.Values);
    }

    public void CheckData()
    {

    }
}
