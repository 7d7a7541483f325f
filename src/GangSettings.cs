/*
 * Describes gang-wide tuning values as GangSetting rows and a GangSettings collection that indexes
 * them by Id. Text columns that are not plain ints go through Parse methods: the two support
 * ratios are parsed as floats and scaled by Global.INT_TO_FLOAT_FACTOR, and RuleList is split on
 * semicolons. LoadConfig or OnAfterDeserialize fills the dictionary, lookups read it, and
 * OnBeforeSerialize copies it back into the serialized list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One row of gang settings: each value is a serialized private field behind a plain get/set
/// property, so values assigned through the properties skip the Parse methods.
/// </summary>
[Serializable]
public class GangSetting
{
		[SerializeField]
            private int _id;

		        public int Id {
            get { return _id;}
					set { _id = value; }
				}


			
		[SerializeField]
            private int _limitTime;

		        public int LimitTime {
            get { return _limitTime;}
					set { _limitTime = value; }
				}


			
		[SerializeField]
            private int _dealApplyer;

		        public int DealApplyer {
            get { return _dealApplyer;}
					set { _dealApplyer = value; }
				}


			
		[SerializeField]
            private int _worshiptime;

		        public int Worshiptime {
            get { return _worshiptime;}
					set { _worshiptime = value; }
				}


			
		[SerializeField]
            private int _maxHealth;

		        public int MaxHealth {
            get { return _maxHealth;}
					set { _maxHealth = value; }
				}


			
		[SerializeField]
            private int _createSoul;

		        public int CreateSoul {
            get { return _createSoul;}
					set { _createSoul = value; }
				}


			
		[SerializeField]
            private int _supportCd;

		        public int SupportCd {
            get { return _supportCd;}
					set { _supportCd = value; }
				}


			
		[SerializeField]
            private int _supportRewardS;

		        public int SupportRewardS {
            get { return _supportRewardS;}
					set { _supportRewardS = value; }
				}


			
		[SerializeField]
            private int _supportRewardT;

		        public int SupportRewardT {
            get { return _supportRewardT;}
					set { _supportRewardT = value; }
				}


			
		[SerializeField]
            private float _supportRatioS;

		        /// <summary>
		        /// The setter stores its value unscaled; only ParseSupportRatioS applies
		        /// Global.INT_TO_FLOAT_FACTOR, so code assigning here must pass a ratio that is
		        /// already scaled.
		        /// </summary>
		        public float SupportRatioS {
            get { return _supportRatioS;}
					set { _supportRatioS = value; }
				}


		public void ParseSupportRatioS (string text)
    {
    	// TryParse writes straight into the field and sets it to 0 on failure, so an unparsable
    	// cell gives a ratio of 0 rather than keeping the earlier value; parsing follows the
    	// current culture's number format. On success a cell of 250 is stored as 250 multiplied by
    	// the factor.
    	if (float.TryParse (text, out _supportRatioS)) {
            _supportRatioS *= Global.INT_TO_FLOAT_FACTOR;
        } else {
            // The failure is reported only when Global.DEBUG is set; otherwise the 0 is kept
            // without notice.
            if (Global.DEBUG) {
                Debug.LogWarning(string.Format ("Failed to parse string {0} in GangSetting's SupportRatioS", text));
            }
        }
    }

	
		[SerializeField]
            private float _supportRatioT;

		        public float SupportRatioT {
            get { return _supportRatioT;}
					set { _supportRatioT = value; }
				}


		public void ParseSupportRatioT (string text)
    {
    	// Same parse-and-scale steps as SupportRatioS, including the reset to 0 on unparsable
    	// text.
    	if (float.TryParse (text, out _supportRatioT)) {
            _supportRatioT *= Global.INT_TO_FLOAT_FACTOR;
        } else {
            if (Global.DEBUG) {
                Debug.LogWarning(string.Format ("Failed to parse string {0} in GangSetting's SupportRatioT", text));
            }
        }
    }

	
		[SerializeField]
            private int _needPlayerLevel;

		        public int NeedPlayerLevel {
            get { return _needPlayerLevel;}
					set { _needPlayerLevel = value; }
				}


			
		[SerializeField]
            private int[] _ruleList;

		        public int[] RuleList {
            get { return _ruleList;}
					set { _ruleList = value; }
				}


			public void ParseRuleList (string text)
    {
    	// Replaces the whole array with ConfigLoader.Split's result for the semicolon-separated
    	// text; nothing is merged with an earlier value.
    	_ruleList = ConfigLoader.Split (text, ';');  
    }
	
		[SerializeField]
            private int _maxGangCount;

		        public int MaxGangCount {
            get { return _maxGangCount;}
					set { _maxGangCount = value; }
				}


			
		[SerializeField]
            private int _activityCd;

		        public int ActivityCd {
            get { return _activityCd;}
					set { _activityCd = value; }
				}


			
		[SerializeField]
            private int _refreshTime;

		        public int RefreshTime {
            get { return _refreshTime;}
					set { _refreshTime = value; }
				}


			
		[SerializeField]
            private int _maxSupportMoney;

		        public int MaxSupportMoney {
            get { return _maxSupportMoney;}
					set { _maxSupportMoney = value; }
				}


			
		[SerializeField]
            private int _supportLevelSet;

		        public int SupportLevelSet {
            get { return _supportLevelSet;}
					set { _supportLevelSet = value; }
				}


			
		[SerializeField]
            private int _maxLogCount;

		        public int MaxLogCount {
            get { return _maxLogCount;}
					set { _maxLogCount = value; }
				}


			
		[SerializeField]
            private int _maxCharCount;

		        public int MaxCharCount {
            get { return _maxCharCount;}
					set { _maxCharCount = value; }
				}


			
		[SerializeField]
            private int _activityOpenPower;

		        public int ActivityOpenPower {
            get { return _activityOpenPower;}
					set { _activityOpenPower = value; }
				}


			
		[SerializeField]
            private int _activeDay;

		        public int ActiveDay {
            get { return _activeDay;}
					set { _activeDay = value; }
				}


			
		[SerializeField]
            private int _listNewsCount;

		        public int ListNewsCount {
            get { return _listNewsCount;}
					set { _listNewsCount = value; }
				}


			
		[SerializeField]
            private int _gangNameChangeItemID;

		        public int GangNameChangeItemID {
            get { return _gangNameChangeItemID;}
					set { _gangNameChangeItemID = value; }
				}


			
		[SerializeField]
            private int _gangExpItemID;

		        public int GangExpItemID {
            get { return _gangExpItemID;}
					set { _gangExpItemID = value; }
				}


			
		[SerializeField]
            private int _gangPointItemID;

		        public int GangPointItemID {
            get { return _gangPointItemID;}
					set { _gangPointItemID = value; }
				}


			
}

[Serializable]
public class GangSettings
{
    /// <summary>
    /// Not serialized; lookups throw NullReferenceException until LoadConfig or OnAfterDeserialize
    /// has assigned it.
    /// </summary>
    private Dictionary<int, GangSetting> _configs;

			[SerializeField]
		private List<GangSetting> _configList;
    public GangSettings ()
    {
    }

    public void LoadConfig (string path)
    {
        // The "Id" argument names the key column, matching the Id property that OnAfterDeserialize
        // keys by.
        _configs = ConfigLoader.Load<int, GangSetting> (path, "Id");
    }

    /// <summary>
    /// Returns null for an unknown id, with a warning logged only under Global.DEBUG;
    /// FindConfigById performs the same lookup without the warning.
    /// </summary>
    public GangSetting GetConfigById (int id)
    {
        GangSetting result = null;
        _configs.TryGetValue (id, out result);
        if (Global.DEBUG && result == null) {
            Debug.LogWarning ("Failed to find GangSetting config for: " + id);
        }
        return result;
    }

    public GangSetting FindConfigById (int id)
    {
        GangSetting result = null;
        _configs.TryGetValue (id, out result);
        return result;
    }

    /// <summary>
    /// Exposes the live dictionary, so entries a caller adds or removes change later lookups and
    /// the list written by OnBeforeSerialize.
    /// </summary>
    public Dictionary<int, GangSetting> Configs {
        get { return _configs;}
    }

    public void OnAfterDeserialize ()
    {
        _configs = new Dictionary<int, GangSetting>();
        // Each Id must be unique, since Dictionary.Add throws on a duplicate key and stops the
        // rebuild partway.
        for (int i = 0; i < _configList.Count; ++i) {
            _configs.Add (_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize ()
    {
        // A fresh list is built on each call, so the stored order follows the dictionary's
        // enumeration rather than the loaded row order.
        _configList = new List<GangSetting>();
        _configList.AddRange (_configs.Values);
    }
}
