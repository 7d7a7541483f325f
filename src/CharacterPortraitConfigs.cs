using UnityEngine;
using System.Collections.Generic;

public class CharacterPortraitConfigs : MonoBehaviour, ISerializationCallbackReceiver
{
	[System.Serializable]
	public struct PortraitConfig
	{
		public Texture portraitTexture;
		public Vector2 offset;
		public Vector2 offsetHexagon;
		public Vector2 scale;
		public Vector2 scaleHexagon;

		public bool IsValid { get { return portraitTexture != null; } }
	}

	[System.Serializable]
	public class CharacterPortraitConfig
	{
		public int id;
		public int grade;
		public int index;
	}

    [SerializeField]
    private int _id;

	public List<CharacterPortraitConfig> characterConfigs;
	public List<PortraitConfig> portraitConfigs;
	public string assetPath;

	public static List<CharacterPortraitConfigs> ConfigsList { get { return _configsList; } }
	public List<CharacterPortraitConfig> ConfigList { get { return characterConfigs; } }

	public void OnAfterDeserialize()
	{
		_portraitConfigs = portraitConfigs;
		portraitConfigs = null;

		_configsList.Add(this);
	}
	public void OnBeforeSerialize()
	{
		if (_portraitConfigs != null)
		{
			portraitConfigs = _portraitConfigs;
		}
	}

	private static List<CharacterPortraitConfigs> _configsList  = new List<CharacterPortraitConfigs>();
	private List<PortraitConfig> _portraitConfigs;
	private string prefabName { get { return name; } }

    private void OnDestroy()
    {
        _configsList.Remove(this);
    }

    // 为方便测试，由于CharacterPortraitConfigs组件位于prefab中，所以无法确保进入播放状态时即执行awake
    private void OnEnable()
    {
        if (!_configsList.Contains(this))
        {
            _configsList.Add(this);
        }
    }
    private void OnDisable()
    {
        _configsList.Remove(this);
    }
	//-------------------------------------------------
	// statics

	public static void UnLoadPortraitConfig()
	{
		var configsList = ConfigsList;
		for (int i = 0; i < configsList.Count; i++)
		{
			CharacterPortraitConfigs config = configsList[i];
			config.UnloadTextures();
		}
	}

	public static CharacterPortraitConfigs GetConfigs(int groupId)
	{
		var configsList = ConfigsList;
		for (int i = 0; i < configsList.Count; i++)
		{
			CharacterPortraitConfigs config = configsList[i];
			if (config._id == groupId)
			{
				return config;
			}
		}

		if (Global.DEBUG)
		{
			Debug.LogWarning("Failed to find character portrait config group: " + groupId);
		}
		return null;
	}

	public static PortraitConfig GetConfig(int id, int stage, out CharacterPortraitConfigs characterPortraitConfigs)
	{
		var configsList = ConfigsList;
		for (int i = 0; i < configsList.Count; i++)
		{
			CharacterPortraitConfigs configs = configsList[i];
			PortraitConfig config = configs.FindConfig(id, stage);
			if (config.IsValid)
			{
				characterPortraitConfigs = configs;
				return config;
			}
		}

		if (Global.DEBUG)
		{
			Debug.LogWarning(string.Format("Failed to find character protrait config for id {0}, grade {1}",
				id, stage));
		}
		characterPortraitConfigs = null;
		return default(PortraitConfig);
	}

	public PortraitConfig FindConfig(int id, int stage = 0)
	{
		for (int i = stage; i >= 0; --i)
		{
			for (int j = characterConfigs.Count, k = 0; k < j; ++k)
			{
				CharacterPortraitConfig config = characterConfigs[k];
				if (config.id == id && config.grade == i)
				{
					return _portraitConfigs[config.index];
				}
			}
		}
		return default(PortraitConfig);
	}

	private int _asyncLoadingCount;
	private List<Texture> _loadedTextureList = new List<Texture>();
	public void LoadTexturesAsync()
	{
        if (Singleton<ResourcesManager>.Instance.LoadAssetAsyn<CharacterPortraitConfigs>(prefabName, OnTextureLoaded, null))
        {
            _asyncLoadingCount++;
        }
    }

	public void UnloadTextures()
	{
        for (int i = 0; i < _loadedTextureList.Count; ++i)
		{
			Texture texture = _loadedTextureList[i];
#if UNITY_EDITOR
#else
            Resources.UnloadAsset(texture);
#endif
        }
		_loadedTextureList.Clear();
        Singleton<ResourcesManager>.Instance.UnloadAsset(name);
            
        _asyncLoadingCount = 0;
	}

    public Texture GetTexture(string textureName)
    {
        for (int i = 0; i < _loadedTextureList.Count; ++i)
        {
            Texture texture = _loadedTextureList[i];
            if (texture.name == textureName)
            {
                return texture;
            }
        }

    	Texture result = null;
		// 由于大图不是直接读取的当前机型原来粒度图，所以在通过物体素材包名得到对应图片素材包名时要把它修正一下
		string object_name = textureName.Substring(0, textureName.Length - 3);

		ResourcePathConfig.ResourcePath path = ResourceManager.GetResourcePath(prefabName);
		string pathName = string.Empty;

		if (!string.IsNullOrEmpty(path.name))
		{
			pathName = path.assetBundleName;
			pathName = string.Format("{0}.{1}", pathName, object_name);
		}

        result = Singleton<ResourceManager>.Instance.LoadTextureAsset(textureName, pathName, true);
        if (result != null)
        {
            _loadedTextureList.Add(result);
        }
        else if (Global.DEBUG)
        {
            Debug.LogWarningFormat("Can't Get Texture path:{0}  textureName:{1}", assetPath, textureName);
        }
        return result;
    }

    private void OnTextureLoaded(string assetName, Object asset, object param)
	{
		if (asset != null)
		{
			_asyncLoadingCount--;
		}
	}

	public bool IsFinishAsyncLoading { get { return _asyncLoadingCount == 0; } }
}
