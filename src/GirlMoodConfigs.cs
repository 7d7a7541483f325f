/*
 * Defines mood rows holding text, item and picture ids, and a GirlMoodConfigs collection that
 * indexes them by Id. The dictionary is filled either by LoadConfig or by OnAfterDeserialize from
 * the serialized list. OnBeforeSerialize writes the dictionary's values back to that list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class GirlMoodConfig
{
		[SerializeField]
            private int _id;

		        public int Id {
            get { return _id;}
					set { _id = value; }
				}


			
		[SerializeField]
            private int _textId;

		        public int TextId {
            get { return _textId;}
					set { _textId = value; }
				}


			
		[SerializeField]
            private int _itemId;

		        public int ItemId {
            get { return _itemId;}
					set { _itemId = value; }
				}


			
		[SerializeField]
            private int _pictureId;

		        public int PictureId {
            get { return _pictureId;}
					set { _pictureId = value; }
				}


			
}

[Serializable]
public class GirlMoodConfigs
{
    private Dictionary<int, GirlMoodConfig> _configs;

			[SerializeField]
		private List<GirlMoodConfig> _configList;
    public GirlMoodConfigs ()
    {
    }

    public void LoadConfig (string path)
    {
        _configs = ConfigLoader.Load<int, GirlMoodConfig> (path, "Id");
    }

    /// <summary>
    /// Unknown ids return null from both lookups; this one also warns when Global.DEBUG is set.
    /// </summary>
    public GirlMoodConfig GetConfigById (int id)
    {
        GirlMoodConfig result = null;
        _configs.TryGetValue (id, out result);
        if (Global.DEBUG && result == null) {
            Debug.LogWarning ("Failed to find GirlMoodConfig config for: " + id);
        }
        return result;
    }

    public GirlMoodConfig FindConfigById (int id)
    {
        GirlMoodConfig result = null;
        _configs.TryGetValue (id, out result);
        return result;
    }

    /// <summary>
    /// Gives callers the live dictionary rather than a copy.
    /// </summary>
    public Dictionary<int, GirlMoodConfig> Configs {
        get { return _configs;}
    }

    public void OnAfterDeserialize ()
    {
        _configs = new Dictionary<int, GirlMoodConfig>();
        for (int i = 0; i < _configList.Count; ++i) {
            // Keys must be unique: Dictionary.Add throws on a repeated Id, and a null list throws
            // before the loop starts.
            _configs.Add (_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize ()
    {
        // Rebuilt from scratch on each call, so entries removed from the dictionary also disappear
        // from the list.
        _configList = new List<GirlMoodConfig>();
        _configList.AddRange (_configs.Values);
    }
}
