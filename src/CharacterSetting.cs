/*
 * Holds the character setting rows and a table of them keyed by ConfigId. The table loads its rows
 * through ConfigLoader and copies them between a dictionary and a serializable list in
 * OnBeforeSerialize and OnAfterDeserialize. Each row carries the two guide id lists, filled by
 * splitting ';'-separated text, and a lookup for a character's position within the guide character
 * list.
 */
using System.Collections.Generic;
using UnityEngine;

[System.SerializableAttribute]
public class CharacterSetting
{
	[UnityEngine.SerializeField]
	private int _configId;
	public int ConfigId{ get {return _configId;}set { this._configId = value;} }

	[UnityEngine.SerializeField]
	private int _strengthenNeedLevel;
	public int StrengthenNeedLevel{ get {return _strengthenNeedLevel;}set { this._strengthenNeedLevel = value;} }

	[UnityEngine.SerializeField]
	private int _soulAbilityNeedLevel;
	public int SoulAbilityNeedLevel{ get {return _soulAbilityNeedLevel;}set { this._soulAbilityNeedLevel = value;} }

    [UnityEngine.SerializeField]
    private int[] _guideCharacter;
    public int[] GuideCharacter
    {
        get { return _guideCharacter; }
        set { this._guideCharacter = value; }
    }

    [UnityEngine.SerializeField]
    private int _defaultFightCharacter;
    public int DefaultFightCharacter
    {
        get { return _defaultFightCharacter; }
        set { this._defaultFightCharacter = value; }
    }

    [UnityEngine.SerializeField]
    private int[] _guideSupport;
    public int[] GuideSupport
    {
        get { return _guideSupport; }
        set { this._guideSupport = value; }
    }

    /// <summary>
    /// Linear search that returns the first matching index, or -1 when there is none. For example,
    /// with GuideCharacter {5, 9, 9} and charId 9, it returns 1.
    /// </summary>
    public int GetGuideCharacterIndex(int charId)
    {
        for (int i = 0; i < _guideCharacter.Length; ++i)
        {
            if (_guideCharacter[i] == charId)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Replaces the whole array with the ints split from the ';'-separated column text.
    /// </summary>
    public void ParseGuideCharacter(string text)
    {
        _guideCharacter = ConfigLoader.Split(text, ';');
    }

    public void ParseGuideSupport(string text)
    {
        _guideSupport = ConfigLoader.Split(text, ';');
    }
}

/// <summary>
/// The dictionary and the list hold the same rows, keyed by ConfigId; the list exists only for
/// serialization.
/// </summary>
[System.Serializable]
public class CharacterSettings
{
    private Dictionary<int, CharacterSetting> _configs;
    [UnityEngine.SerializeField]
    private List<CharacterSetting> _configList;

    /// <summary>
    /// Uses the "ConfigId" column as the key. This leaves _configList untouched until
    /// OnBeforeSerialize runs.
    /// </summary>
    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, CharacterSetting>(path, "ConfigId");
    }

    public CharacterSetting GetConfigById(int id)
    {
        CharacterSetting config = null;
        _configs.TryGetValue(id, out config);
        if (config == null && Global.DEBUG)
        {
            Debug.LogWarning("Failed to find CharacterSetting config for: " + id);
        }
        return config;
    }

    public CharacterSetting FindConfigById(int id)
    {
        CharacterSetting config = null;
        _configs.TryGetValue(id, out config);
        return config;
    }

    public Dictionary<int, CharacterSetting> Configs
    {
        get { return _configs; }
    }
    /// <summary>
    /// Dictionary.Add throws when two serialized rows share a ConfigId.
    /// </summary>
    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, CharacterSetting>();
        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].ConfigId, _configList[i]);
        }
    }
    /// <summary>
    /// Must run after the dictionary exists, because it copies that dictionary's values into a new
    /// list.
    /// </summary>
    public void OnBeforeSerialize()
    {
        _configList = new List<CharacterSetting>();
        _configList.AddRange(_configs.Values);
    }

}
