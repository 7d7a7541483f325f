/*
 * Defines a gang log entry with a type and two int ids, and a collection that indexes entries by
 * GangLogType. Entries reach the dictionary either through LoadConfig or by OnAfterDeserialize
 * rebuilding it from the serialized list. OnBeforeSerialize writes the dictionary back to that
 * list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class GangLogConfig
{
		[SerializeField]
            private int _gangLogType;

		        public int GangLogType {
            get { return _gangLogType;}
					set { _gangLogType = value; }
				}


			
		[SerializeField]
            private int _titleID;

		        public int TitleID {
            get { return _titleID;}
					set { _titleID = value; }
				}


			
		[SerializeField]
            private int _descID;

		        public int DescID {
            get { return _descID;}
					set { _descID = value; }
				}


			
}

[Serializable]
public class GangLogConfigs
{
    /// <summary>
    /// Private and not marked [SerializeField], so Unity's serializer skips it; _configList is the
    /// persisted copy.
    /// </summary>
    private Dictionary<int, GangLogConfig> _configs;

			[SerializeField]
		private List<GangLogConfig> _configList;
    public GangLogConfigs ()
    {
    }

    public void LoadConfig (string path)
    {
        _configs = ConfigLoader.Load<int, GangLogConfig> (path, "GangLogType");
    }

    public GangLogConfig GetConfigById (int id)
    {
        GangLogConfig result = null;
        _configs.TryGetValue (id, out result);
        if (Global.DEBUG && result == null) {
            Debug.LogWarning ("Failed to find GangLogConfig config for: " + id);
        }
        return result;
    }

    public GangLogConfig FindConfigById (int id)
    {
        GangLogConfig result = null;
        _configs.TryGetValue (id, out result);
        return result;
    }

    public Dictionary<int, GangLogConfig> Configs {
        get { return _configs;}
    }

    public void OnAfterDeserialize ()
    {
        _configs = new Dictionary<int, GangLogConfig>();
        // Dictionary.Add throws on a repeated GangLogType, so the list must hold each type once; a
        // null list throws before any entry is added.
        for (int i = 0; i < _configList.Count; ++i) {
            _configs.Add (_configList[i].GangLogType, _configList[i]);
        }
    }

    public void OnBeforeSerialize ()
    {
        _configList = new List<GangLogConfig>();
        _configList.AddRange (_configs.Values);
    }
}
