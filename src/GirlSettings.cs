/*
 * Defines per-config contact settings and a GirlSettings collection keyed by ConfigId.
 * GetEverydayContactRatio sums the ContactRatio entries once and caches the total. The collection
 * follows the same load, lookup and serialize cycle as the other config collections.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class GirlSetting
{
		[SerializeField]
            private int _configId;

		        public int ConfigId {
            get { return _configId;}
					set { _configId = value; }
				}


			
		[SerializeField]
            private int _needLevel;

		        public int NeedLevel {
            get { return _needLevel;}
					set { _needLevel = value; }
				}


			
		[SerializeField]
            private int _contactTimes;

		        public int ContactTimes {
            get { return _contactTimes;}
					set { _contactTimes = value; }
				}


			
		[SerializeField]
            private int[] _contactRatio;

		        public int[] ContactRatio {
            get { return _contactRatio;}
					set { _contactRatio = value; }
				}


			public void ParseContactRatio (string text)
    {
    	_contactRatio = ConfigLoader.Split (text, ';');  
    }

	
		[SerializeField]
            private int _waitTime;

		        public int WaitTime {
            get { return _waitTime;}
					set { _waitTime = value; }
				}


			
		/// <summary>
		/// Cache for the ratio sum; -1 marks it as not yet computed, and being private without
		/// [SerializeField] it is not serialized.
		/// </summary>
		private int _everydayContackRatio = -1;
		/// <summary>
		/// Sums ContactRatio on the first call and returns the cached total afterwards: for {10,
		/// 20, 30} it returns 60, an empty array gives 0, and a null array throws. Later changes to
		/// ContactRatio through its setter or ParseContactRatio do not refresh the cached sum. If
		/// the entries sum to exactly -1, the sentinel is never cleared and the sum is recomputed
		/// on every call.
		/// </summary>
		public int GetEverydayContactRatio ()
		{
			if (_everydayContackRatio == -1) {
				_everydayContackRatio = 0;
				for (int i = 0; i < ContactRatio.Length; i++) {
					_everydayContackRatio += ContactRatio[i];
				}
			}
			return _everydayContackRatio;
		}

}

[Serializable]
public class GirlSettings
{
    private Dictionary<int, GirlSetting> _configs;

			[SerializeField]
		private List<GirlSetting> _configList;
    public GirlSettings ()
    {
    }

    public void LoadConfig (string path)
    {
        _configs = ConfigLoader.Load<int, GirlSetting> (path, "ConfigId");
    }

    public GirlSetting GetConfigById (int id)
    {
        GirlSetting result = null;
        _configs.TryGetValue (id, out result);
        if (Global.DEBUG && result == null) {
            Debug.LogWarning ("Failed to find GirlSetting config for: " + id);
        }
        return result;
    }

    public GirlSetting FindConfigById (int id)
    {
        GirlSetting result = null;
        _configs.TryGetValue (id, out result);
        return result;
    }

    public Dictionary<int, GirlSetting> Configs {
        get { return _configs;}
    }

    public void OnAfterDeserialize ()
    {
        _configs = new Dictionary<int, GirlSetting>();
        for (int i = 0; i < _configList.Count; ++i) {
            // Each ConfigId must be unique, or Dictionary.Add throws.
            _configs.Add (_configList[i].ConfigId, _configList[i]);
        }
    }

    public void OnBeforeSerialize ()
    {
        _configList = new List<GirlSetting>();
        _configList.AddRange (_configs.Values);
    }
}
