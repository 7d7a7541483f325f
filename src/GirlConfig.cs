/*
 * Defines a girl's configuration row and a GirlConfigs collection keyed by Id. Compound columns
 * are turned into arrays or structs by Parse methods that hand the raw text to ConfigLoader.
 * Fashion and Skill are split on semicolons, NeedItem and Condition become single structs, and
 * FashionBenefit and MoodList become struct arrays. The collection follows the same load, lookup
 * and serialize cycle as the other config collections and also exposes its serialized list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class GirlConfig
{
		[SerializeField]
            private int _id;

		        public int Id {
            get { return _id;}
					set { _id = value; }
				}


			
		[SerializeField]
            private string _resourceName;

		        public string ResourceName {
            get { return _resourceName;}
					set { _resourceName = value; }
				}


			
		[SerializeField]
            private int _resourceId;

		        public int ResourceId {
            get { return _resourceId;}
					set { _resourceId = value; }
				}


			
		[SerializeField]
            private int _name;

		        public int Name {
            get { return _name;}
					set { _name = value; }
				}


			
		[SerializeField]
        private int[] _fashion;

		    public int[] Fashion {
            get { return _fashion;}
					set { _fashion = value; }
				}
        /// <summary>
        /// Each Parse method overwrites its field with a new result, so calling one twice keeps
        /// only the result of the last text.
        /// </summary>
        public void ParseFashion (string text)
    {
    	_fashion = ConfigLoader.Split (text, ';');  
    }

	
		[SerializeField]
        private int[] _skill;

		    public int[] Skill {
            get { return _skill;}
					set { _skill = value; }
				}
        public void ParseSkill (string text)
    {
    	_skill = ConfigLoader.Split (text, ';');  
    }

	
		[SerializeField]
            private int _maxDating;

		        public int MaxDating {
            get { return _maxDating;}
					set { _maxDating = value; }
				}


			
		[SerializeField]
        private NeedItem _needItem;

		    public NeedItem NeedItem {
            get { return _needItem;}
					set { _needItem = value; }
				}
        /// <summary>
        /// The struct is produced by ConfigLoader.ParseStruct from the whole cell text;
        /// ParseCondition does the same for AcquireCondition.
        /// </summary>
        public void ParseNeedItem (string text)
    {
    	_needItem = ConfigLoader.ParseStruct<NeedItem> (text);
	}

	
		[SerializeField]
            private int _needMoney;

		        public int NeedMoney {
            get { return _needMoney;}
					set { _needMoney = value; }
				}


			
		[SerializeField]
            private int _buffId;

		        public int BuffId {
            get { return _buffId;}
					set { _buffId = value; }
				}


			
		[SerializeField]
        private AcquireCondition _condition;

		    public AcquireCondition Condition {
            get { return _condition;}
					set { _condition = value; }
				}
        public void ParseCondition (string text)
    {
    	_condition = ConfigLoader.ParseStruct<AcquireCondition> (text);
	}

	
		[SerializeField]
        private FashionBenefit[] _fashionBenefit;

		    public FashionBenefit[] FashionBenefit {
            get { return _fashionBenefit;}
					set { _fashionBenefit = value; }
				}
        /// <summary>
        /// ConfigLoader.ParseArrayOfStruct turns one cell into an array of FashionBenefit values;
        /// ParseMoodList applies it to IdPair.
        /// </summary>
        public void ParseFashionBenefit (string text)
    {
    	_fashionBenefit = ConfigLoader.ParseArrayOfStruct<FashionBenefit> (text);
	}

	
		[SerializeField]
        private IdPair[] _moodList;

		    public IdPair[] MoodList {
            get { return _moodList;}
					set { _moodList = value; }
				}
        public void ParseMoodList (string text)
    {
    	_moodList = ConfigLoader.ParseArrayOfStruct<IdPair> (text);
	}

	
		[SerializeField]
            private int _specialMoodId;

		        public int SpecialMoodId {
            get { return _specialMoodId;}
					set { _specialMoodId = value; }
				}


			
}

[Serializable]
public class GirlConfigs
{
    private Dictionary<int, GirlConfig> _configs;

			[SerializeField]
		private List<GirlConfig> _configList;
    public GirlConfigs ()
    {
    }

    public void LoadConfig (string path)
    {
        // Keys by the Id column, the same property OnAfterDeserialize uses, so both fill paths
        // index entries alike.
        _configs = ConfigLoader.Load<int, GirlConfig> (path, "Id");
    }

    /// <summary>
    /// A missing id gives null; the warning is logged only when Global.DEBUG is set.
    /// </summary>
    public GirlConfig GetConfigById (int id)
    {
        GirlConfig result = null;
        _configs.TryGetValue (id, out result);
        if (Global.DEBUG && result == null) {
            Debug.LogWarning ("Failed to find GirlConfig config for: " + id);
        }
        return result;
    }

    public GirlConfig FindConfigById (int id)
    {
        GirlConfig result = null;
        _configs.TryGetValue (id, out result);
        return result;
    }

    public Dictionary<int, GirlConfig> Configs {
        get { return _configs;}
    }

    public void OnAfterDeserialize ()
    {
        _configs = new Dictionary<int, GirlConfig>();
        for (int i = 0; i < _configList.Count; ++i) {
            // Throws on a repeated Id because Dictionary.Add rejects duplicate keys.
            _configs.Add (_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize ()
    {
        _configList = new List<GirlConfig>();
        _configList.AddRange (_configs.Values);
    }

    /// <summary>
    /// Returns the serialized list as is: after LoadConfig alone it keeps its earlier contents
    /// until OnBeforeSerialize refreshes it from the dictionary.
    /// </summary>
    public List<GirlConfig> ConfigList {
        get { return _configList;}
    }
}
