/*
 * Component holding character resource entries (portrait and prefab names per character id and
 * grade) plus two UI atlases, registered in a shared static list. Instances add themselves on
 * deserialization and on OnEnable, and remove themselves on OnDisable or OnDestroy. The class's
 * own loops over and changes to the list lock it. The static lookups scan registered instances in
 * list order and return the first match, falling back to lower grades through FindResource.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterResourceConfig : MonoBehaviour, ISerializationCallbackReceiver
{
	[System.Serializable]
	public class CharacterResource
	{
		public int id;
		public int grade;
		public string headPortrait;
		public string portrait;
		public string prefab;
		public string simplePrefab;
	}

	[HideInInspector]
	[SerializeField]
	private int _id;
	[HideInInspector]
	[SerializeField]
	private UIAtlas _headPortraitAtlas;
	[HideInInspector]
	[SerializeField]
	private UIAtlas _portraitAtlas;

	/// <summary>
	/// Entries searched by the lookup methods. If two entries share an id and grade, the earlier
	/// one wins.
	/// </summary>
	public List<CharacterResource> characterConfigs;
	public static List<CharacterResourceConfig> ConfigList { get { return _configList; } }
	public int Id { get { return _id; } }
	public List<CharacterResource> ResourceList { get { return characterConfigs; } }

	public void OnAfterDeserialize()
	{
		// Runs during deserialization, possibly off the main thread, so the list is locked; like
		// OnEnable it adds the instance only if it is not already listed.
		lock (_configList)
		{
			if (!_configList.Contains(this))
			{
				_configList.Add(this);
			}
		}
	}
	public void OnBeforeSerialize() { }

	private static List<CharacterResourceConfig> _configList = new List<CharacterResourceConfig>();

    private void OnDestroy()
    {
        lock (_configList) { _configList.Remove(this); }
    }

    // 为方便测试，由于CharacterPortraitConfigs组件位于prefab中，所以无法确保进入播放状态时即执行awake
    private void OnEnable()
    {
        lock (_configList)
        {
            if (!_configList.Contains(this))
            {
                _configList.Add(this);
            }
        }
    }
    private void OnDisable()
    {
        lock (_configList) { _configList.Remove(this); }
    }

    //-------------------------------------------------
    // statics

    public static CharacterResource GetResourceConfigByCharacterId(int characterId, int stage)
	{
		// Maps the character id to its ResourceId through the character configs, then searches all
		// registered configs with that id. Returns null if the character is unknown.
		CharacterConfigs characterConfigs = Singleton<ConfigManager>.Instance.Character;
		CharacterConfig characterConfig	= characterConfigs.GetConfigById(characterId);
		if (characterConfig == null)
		{
			return null;
		}

		int resourceId = characterConfig.ResourceId;
		return GetResource(resourceId, stage);
	}

    /// <summary>
    /// Returns the first registered config whose _id equals groupId. A miss returns null and is
    /// logged only under Global.LOG.
    /// </summary>
    public static CharacterResourceConfig GetResourceConfig(int groupId)
    {
		var configList = ConfigList;
		lock (_configList)
		{
		for (int i = 0; i < configList.Count; i++)
		{
			var config = configList[i];
			if (config._id == groupId)
			{
				return config;
			}
		}
		}

        if (Global.LOG)
        {
            Debug.Log("Failed to find resource config group: " + groupId);
        }
        return null;
    }

	public static CharacterResource GetResource(int groupId, int id, int grade)
	{
		// Restricts the search to one group. The list lock is released before FindResource runs.
		CharacterResourceConfig config = GetResourceConfig(groupId);
		if(config == null)
		{
			return null;
		}
		CharacterResource resource = config.FindResource(id, grade);
        if (resource == null && Global.DEBUG)
        {
            Debug.LogWarning(string.Format("Failed to find character resource config for id {0}, grade {1}",
                id, grade));
        }
        return resource;
    }

    /// <summary>
    /// Searches every registered config in list order and returns the first hit, each search using
    /// the grade fallback.
    /// </summary>
    public static CharacterResource GetResource(int id,  int stage = 0)
    {
		var configList = ConfigList;
		lock (_configList)
		{
		for (int i = 0; i < configList.Count; i++)
		{
			CharacterResource resource = configList[i].FindResource(id, stage);
			if (resource != null)
			{
				return resource;
			}
		}
		}

        if (Global.DEBUG)
        {
            Debug.LogWarning(string.Format("Failed to find character resource config for id {0}, grade {1}",
                id, stage));
        }
        return null;
    }

	/// <summary>
	/// Same search as GetResource(id, stage), but it also returns the config that held the match;
	/// resourceConfig is null on a miss.
	/// </summary>
	public static CharacterResource GetResource(int id, int stage, out CharacterResourceConfig resourceConfig)
	{
		resourceConfig = null;
		var configList = ConfigList;
		lock (_configList)
		{
		for (int i = 0; i < configList.Count; i++)
		{
			CharacterResourceConfig config = configList[i];
			CharacterResource resource = config.FindResource(id, stage);
			if (resource != null)
			{
				resourceConfig = config;
				return resource;
			}
		}
		}

		if (Global.DEBUG)
		{
			Debug.LogWarning(string.Format("Failed to find character resource config for id {0}, grade {1}",
				id, stage));
		}
		return null;
	}

	//-------------------------------------------------
	// c:class method


	// find resource with specific stage, if not found, lower the stage until found.
	public CharacterResource FindResource(int id, int stage = 0)
	{
		// Tries grades from stage down to 0 and returns the matching entry at the highest grade
		// found. For example, stage 2 with entries at grades 0 and 1 returns the grade 1 entry. A
		// negative stage returns null.
		for (int i = stage; i >= 0; --i)
		{
			for (int j = characterConfigs.Count, k = 0; k < j; ++k)
			{
				CharacterResource config = characterConfigs[k];
				if (config.id == id && config.grade == i)
				{
					return config;
				}
			}
		}
		return null;
	}

	public UIAtlas HeadPortraitAtlas { get { return _headPortraitAtlas; } }
	public UIAtlas PortraitAtlas { get { return _portraitAtlas; } }

	/// <summary>
	/// Requires an exact grade match with no fallback. A missing or empty head portrait name counts
	/// as valid; otherwise the sprite must exist in the head portrait atlas.
	/// </summary>
	public bool HasValidHeadPortrait(int charId, int stage)
	{
		string headPortrait = GetHeadPortrait(charId, stage);
		if (string.IsNullOrEmpty(headPortrait))
		{
			return true;
		}
		return _headPortraitAtlas.GetSprite(headPortrait) != null;
	}


	private string GetHeadPortrait(int charId, int stage)
	{
		for (int i = 0; i < characterConfigs.Count; ++i)
		{
			CharacterResource config = characterConfigs[i];
			if (config.id == charId && config.grade == stage)
			{
				return config.headPortrait;
			}
		}
		return string.Empty;
	}

    /// <summary>
    /// Matches the id at any grade.
    /// </summary>
    public bool ContainsId(int itemId)
    {
        for (int i = 0; i < characterConfigs.Count; ++i)
        {
            CharacterResource config = characterConfigs[i];
            if (config.id == itemId)
            {
                return true;
            }
        }
        return false;
    }
}
