/*
 * Defines fashion item rows, each holding an ItemID, a Girl value, a needed count and two effect
 * values, and a GirlFashionConfigs collection keyed by ItemID. LoadConfig or OnAfterDeserialize
 * fills the dictionary, and GetConfigById and FindConfigById read it. OnBeforeSerialize copies the
 * dictionary back into the serialized list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class GirlFashionConfig
{
		[SerializeField]
            private int _itemID;

		        public int ItemID {
            get { return _itemID;}
					set { _itemID = value; }
				}


			
		[SerializeField]
            private int _girl;

		        public int Girl {
            get { return _girl;}
					set { _girl = value; }
				}


			
		[SerializeField]
            private int _needNumber;

		        public int NeedNumber {
            get { return _needNumber;}
					set { _needNumber = value; }
				}


			
		[SerializeField]
            private int _effect;

		        public int Effect {
            get { return _effect;}
					set { _effect = value; }
				}


			
		[SerializeField]
            private int _assistEffect;

		        public int AssistEffect {
            get { return _assistEffect;}
					set { _assistEffect = value; }
				}


			
}

[Serializable]
public class GirlFashionConfigs
{
    /// <summary>
    /// Not serialized; it stays null until LoadConfig or OnAfterDeserialize runs, and lookups
    /// before that throw NullReferenceException.
    /// </summary>
    private Dictionary<int, GirlFashionConfig> _configs;

			[SerializeField]
		private List<GirlFashionConfig> _configList;
    public GirlFashionConfigs ()
    {
    }

    public void LoadConfig (string path)
    {
        // Entries are keyed by ItemID rather than by a separate id column, so at most one row per
        // item id can be held.
        _configs = ConfigLoader.Load<int, GirlFashionConfig> (path, "ItemID");
    }

    /// <summary>
    /// Missing ids give null; the warning appears only when Global.DEBUG is set.
    /// </summary>
    public GirlFashionConfig GetConfigById (int id)
    {
        GirlFashionConfig result = null;
        _configs.TryGetValue (id, out result);
        if (Global.DEBUG && result == null) {
            Debug.LogWarning ("Failed to find GirlFashionConfig config for: " + id);
        }
        return result;
    }

    public GirlFashionConfig FindConfigById (int id)
    {
        GirlFashionConfig result = null;
        _configs.TryGetValue (id, out result);
        return result;
    }

    public Dictionary<int, GirlFashionConfig> Configs {
        get { return _configs;}
    }

    public void OnAfterDeserialize ()
    {
        _configs = new Dictionary<int, GirlFashionConfig>();
        for (int i = 0; i < _configList.Count; ++i) {
            // A repeated ItemID makes Dictionary.Add throw, leaving the dictionary partly rebuilt.
            _configs.Add (_configList[i].ItemID, _configList[i]);
        }
    }

    public void OnBeforeSerialize ()
    {
        _configList = new List<GirlFashionConfig>();
        _configList.AddRange (_configs.Values);
    }
}
