/*
 * Stores VideoRecordingSetting records, each a recording time and a minimum recording time, in a
 * dictionary keyed by ConfigID. The dictionary comes from LoadConfig or is rebuilt from
 * _configList by OnAfterDeserialize. OnBeforeSerialize writes it back to the list.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class VideoRecordingSetting
{
    [SerializeField] private int _configID;

    [SerializeField] private int _recordingTime;

    [SerializeField] private int _minRecordingTime;

    public int ConfigID
    {
        get { return _configID; }
        set { _configID = value; }
    }

    public int RecordingTime
    {
        get { return _recordingTime; }
        set { _recordingTime = value; }
    }

    public int MinRecordingTime
    {
        get { return _minRecordingTime; }
        set { _minRecordingTime = value; }
    }
}

[System.Serializable]
public class VideoRecordingSettings
{
    private Dictionary<int, VideoRecordingSetting> _configs;

    [SerializeField]
    private List<VideoRecordingSetting> _configList;

    public VideoRecordingSettings()
    {
        
    }
    
    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, VideoRecordingSetting>(path, "ConfigID");
    }

    public VideoRecordingSetting GetConfigById(int id)
    {
        VideoRecordingSetting config = null;

        // Throws NullReferenceException if called before _configs has been assigned.
        _configs.TryGetValue(id, out config);

        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find VideoRecordingSetting config for: " + id);
        }
        
        return config;
    }

    /// <summary>
    /// Variant for callers that expect misses: it returns null without logging.
    /// </summary>
    public VideoRecordingSetting FindConfigById(int id)
    {
        VideoRecordingSetting config = null;

        _configs.TryGetValue(id, out config);
        
        return config;
    }

    public Dictionary<int, VideoRecordingSetting> Configs
    {
        get
        {
            return _configs;
        }
    }

    // for serializion
    public void OnAfterDeserialize()
    {
        // Starts a fresh dictionary and drops whatever LoadConfig put there; a null _configList
        // throws on the loop below.
        _configs = new Dictionary<int, VideoRecordingSetting>();

        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].ConfigID, _configList[i]);
        }
    }

    // for serializion
    public void OnBeforeSerialize()
    {
        // A new list is made on each call, so repeated calls never duplicate entries.
        _configList = new List<VideoRecordingSetting>();

        _configList.AddRange(_configs.Values);
    }

}
