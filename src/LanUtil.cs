/*
 * Stores localized strings by numeric id, with each id holding one string per language, and serves
 * them through the static GetLanStr using the shared curLanIndex. Unity cannot serialize the
 * dictionary, so the serialization callbacks copy it to and from a list of StringPair.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class LanguageID
{
}

public class LanUtil : ScriptableObject, ISerializationCallbackReceiver
{
    public int _curIndex;
    [System.Serializable]
    public struct StringPair
    {
        public int id;
        public string[] text;

        public StringPair(int id, string[] text)
        {
            this.id = id;
            this.text = text;
        }
    }
    /// <summary>
    /// Index into every text array, shared by all lookups.
    /// </summary>
    public static int curLanIndex = 0;
        
    private Dictionary<int, string[]> _globalString = new Dictionary<int, string[]>();
    public Dictionary<int, string[]> GlobalStringDict { get { return _globalString; } }

    [SerializeField]
    private List<StringPair> _globalStringList;
    
    /// <summary>
    /// Rebuilds the dictionary after loading. A duplicate id in the list makes Add throw.
    /// </summary>
    public void OnAfterDeserialize()
    {
        _globalString.Clear();
        for (int i = 0; i < _globalStringList.Count; i++)
        {
            StringPair p = _globalStringList[i];
            _globalString.Add(p.id, p.text);
        }
        _globalStringList = null;
    }

    public void OnBeforeSerialize()
    {
        _globalStringList = new List<StringPair>();

        foreach (KeyValuePair<int, string[]> p in _globalString)
        {
            _globalStringList.Add(new StringPair(p.Key, p.Value));
        }
    }

    public static string GetLanStr(int id)
    {
        string[] s = null;
        ConfigManager configManager = ConfigManager.Instance;
        Dictionary<int, string[]> globalStringDict = configManager.LanUtil.GlobalStringDict;
        if (globalStringDict == null)
        {
            Debug.LogWarning("lanUtil not load success");
            return string.Empty;
        }
        if (!globalStringDict.TryGetValue(id, out s) && Global.LOG)
            Debug.LogWarning("Failed to find global string: " + id);
        // A missing id leaves s null, so the caller gets an empty string. The warning is only
        // logged when Global.LOG is set.
        if (s == null)
            return string.Empty;
        return s[curLanIndex];
    }
}
