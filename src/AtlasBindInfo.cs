/*
 * Loads and unloads the textures of UI atlases per panel type. AtlasUnloaderList reads a JSON list
 * of AtlasResource prefab names and makes one AtlasUnloader per name. Each unloader fetches its
 * AtlasResource when first needed and passes load or unload calls for a PanelType down to the
 * matching AtlasBindInfo entries; PanelType.None means all entries. An AtlasBindInfo acts only
 * while the current UI group maps to its uiSceneType, and each level loading event unloads
 * everything.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class AtlasBindInfo
{
	public PanelType panelType;
	/// <summary>
	/// Load and Unload do nothing unless the current UI group's scene type equals this value.
	/// </summary>
	public UISceneType uiSceneType = UISceneType.Main;
	public List<string> list;

	public PanelType PanelType { get { return panelType; } }

	/// <summary>
	/// Textures taken from the asset bundle. Unload releases them but does not clear this list.
	/// </summary>
	private List<Texture> _textureList = new List<Texture>();
	private bool _isLoaded = false;
	private string _assetPath = string.Empty;

	/// <summary>
	/// 加载资源
	/// </summary>
	/// <param name="assetPath"></param>
	/// <param name="prefabName"></param>
	public void Load(string assetPath, string prefabName)
	{
		UISceneType nowUiSceneType = UIManager.GetUISceneType(Singleton<UIManager>.Instance.CurUiGroupType);
		if (uiSceneType != nowUiSceneType)
		{
			// uiSceneType改变时，此时不加载资源
			return;
		}

		if (_isLoaded)
		{
			return;
		}

		_assetPath = assetPath;

		// 已加载了
		if (_textureList.Count > 0)
		{
			// Textures kept from an earlier Load survive Unload. A Load after Unload therefore
			// ends here and marks them loaded again without fetching them anew.
			_isLoaded = true;
			return;
		}

		// The bundle name comes from the owning prefab's resource path entry. If that entry has no
		// name, pathName stays empty; if the bundle manager lacks the bundle, no texture is
		// loaded.
		ResourcePathConfig.ResourcePath path = ResourceManager.GetResourcePath(prefabName);
		string pathName = string.Empty;
			
		if (!string.IsNullOrEmpty(path.name))
		{
			pathName = path.assetBundleName;
		}

		bool hasAssetBundle = Singleton<AssetBundleManager>.Instance.HasAssetBundle(pathName);

		for (int i = 0; i < list.Count; ++i)
		{
			string textureName = list[i];
			Texture texture = null;
			if (hasAssetBundle)
			{
				texture = Singleton<ResourceManager>.Instance.LoadTextureAsset(textureName, pathName, true);
			}
			if(texture != null)
			{
				_textureList.Add(texture);
			}
		}

		// Marked loaded even if the bundle was missing or every texture failed, so later Load
		// calls return early until Unload runs.
		_isLoaded = true;
	}

	/// <summary>
	/// 卸载资源
	/// </summary>
	public void Unload()
	{
		UISceneType nowUiSceneType = UIManager.GetUISceneType(Singleton<UIManager>.Instance.CurUiGroupType);
		if (uiSceneType != nowUiSceneType)
		{
			// uiSceneType改变时，此时不卸载资源
			return;
		}

		if (!_isLoaded)
		{
			return;
		}
		
		// Each texture is released through Resources.UnloadAsset but stays in _textureList, which
		// the early return in Load relies on.
		for (int i = 0; i < _textureList.Count; ++i)
		{
			Texture texture = _textureList[i];
			if(texture != null)
			{
				Resources.UnloadAsset(texture);
			}
		}

		_isLoaded = false;
	}
}

/// <summary>
/// Asset component that lists which atlas textures belong to which panels. Its object name is
/// passed on as the prefab name used to find the asset bundle.
/// </summary>
public class AtlasResource : MonoBehaviour
{
	public string path;
	public List<AtlasBindInfo> bindList;
	private List<PanelType> _panelTypeList = new List<PanelType>();
	public List<PanelType> PanelTypeList
	{
		get
		{
			// Built on the first read and then cached. Entries with PanelType.None are skipped,
			// and a repeated panel type is kept once with a debug warning. If no entry qualifies,
			// the list stays empty and is rebuilt on every read.
			if (_panelTypeList.Count == 0)
			{
				for (int i = 0; i < bindList.Count; i++)
				{
					PanelType panelType = bindList[i].PanelType;
					if (panelType == PanelType.None)
					{
						continue;
					}
					if (_panelTypeList.Contains(panelType))
					{
						if (Global.DEBUG)
						{
							Debug.LogWarningFormat("AtlasResource already has panelType:{0}", panelType);
						}
					}
					else
					{
						_panelTypeList.Add(panelType);
					}
				}
			}
			return _panelTypeList;
		}
	}

	public void Load(PanelType panelType)
	{
		// Reads the cached _panelTypeList, not PanelTypeList. A specific panel is therefore
		// accepted only after the property has been read once, while PanelType.None always passes
		// and loads every entry.
		if (!_panelTypeList.Contains(panelType) && panelType != PanelType.None)
		{
			return;
		}

		for (int i = 0; i < bindList.Count; ++i)
		{
			AtlasBindInfo bindInfo = bindList[i];

			if (bindInfo.PanelType == panelType || panelType == PanelType.None)
			{
				// name is this component's object name.
				bindInfo.Load(path, name);
			}
		}

	}

	/// <summary>
	/// 根据面板类型卸载资源
	/// </summary>
	/// <param name="panelType"></param>
	public void Unload(PanelType panelType)
	{
		if (!_panelTypeList.Contains(panelType) && panelType != PanelType.None)
		{
			return;
		}

		for (int i = 0; i < bindList.Count; ++i)
		{
			AtlasBindInfo bindInfo = bindList[i];

			if (bindInfo.PanelType == panelType || panelType == PanelType.None)
			{
				bindInfo.Unload();
			}
		}
	}
}

/// <summary>
/// 图集面板卸载器
/// </summary>
public class AtlasUnloader
{
	/// <summary>
	/// Set after a Load that reached its AtlasResource. While set, further Load calls return early,
	/// so a second panel type is not loaded until UnLoad clears the flag.
	/// </summary>
	private bool _isLoad = false;
	private string _resourcePrefab;
	private AtlasResource _resourceList;

	public AtlasUnloader(string resourcePrefab)
	{
		_resourcePrefab = resourcePrefab;
	}
	/// <summary>
	/// 是否包含面板
	/// </summary>
	/// <param name="panelType"></param>
	/// <returns></returns>
	public bool IsContainPanel(PanelType panelType)
	{
		// Returns false until ResourceList has fetched the AtlasResource. Reading PanelTypeList
		// here also builds the list that AtlasResource.Load and Unload check.
		if (_resourceList == null)
		{
			return false;
		}
		return _resourceList.PanelTypeList.Contains(panelType);
	}

	/// <summary>
	/// 加载资源
	/// </summary>
	public void Load(PanelType panelType)
	{
		if (_isLoad)
		{
			return;
		}

		if (_resourcePrefab == string.Empty)
		{
			return;
		}

		float startTime = Time.realtimeSinceStartup;

		AtlasResource resourceList = ResourceList;

		if (resourceList == null)
		{
			return;
		}

		resourceList.Load(panelType);

		_isLoad = true;

		if (Global.LOG)
		{
			Debug.Log(string.Format("Finish load ResourceList {0}, elapsed {1}.", _resourcePrefab,
				Time.realtimeSinceStartup - startTime));
		}
	}

	/// <summary>
	/// 资源AtlasList
	/// </summary>
	private AtlasResource ResourceList
	{
		get
		{
			if (_resourceList == null)
			{
				// Fetched once through ResourcesManager and cached. On failure it stays null, so
				// the load attempt and the warning repeat on the next access.
				_resourceList = Singleton<ResourcesManager>.Instance.LoadAsset<AtlasResource>(_resourcePrefab);

				if (_resourceList == null)
				{
					Debug.LogWarningFormat("load AtlasResource:{0} failed", _resourcePrefab);
				}
			}

			return _resourceList;
		}
	}

	/// <summary>
	/// 卸载资源
	/// </summary>
	public void UnLoad(PanelType panelType)
	{
		if (_resourcePrefab == string.Empty)
		{
			return;
		}

		// Load fetches the AtlasResource if needed and loads the panel's textures before they are
		// unloaded below. If the fetch fails, nothing is unloaded and _isLoad stays false.
		if (!_isLoad)
		{
			Load(panelType);
		}

		if (_resourceList != null)
		{
			_resourceList.Unload(panelType);

			_isLoad = false;
		}
	}
}

/// <summary>
/// 注册卸载资源列表类
/// </summary>
public class AtlasUnloaderList : MonoBehaviour
{
	public string resourceListPath;

	private List<AtlasUnloader> _resourceLoadList = new List<AtlasUnloader>();

	private List<string> _resourceList = new List<string>();

	void Awake()
	{
		// Because of this subscription, every level loading event unloads all atlases through
		// UnloadAll. OnDestroy removes the handler.
		LevelManager levelManager = Singleton<LevelManager>.Instance;
		levelManager.LevelStartLoadingEvent += OnLevelUnload;

		_resourceList.Clear();

		// The file holds the AtlasResource prefab names. If it fails to load, no loaders are
		// created.
		List<string> resourceList = JsonUtility.LoadObjectFromJsonFile<List<string>>(resourceListPath);

		if (resourceList != null)
		{
			for (int i = 0; i < resourceList.Count; ++i)
			{
				_resourceList.Add(resourceList[i]);
			}
			
			Init();
		}
	}

	protected void OnDestroy()
	{
		LevelManager levelManager = Singleton<LevelManager>.Instance;
		if(levelManager != null)
		{
			levelManager.LevelStartLoadingEvent -= OnLevelUnload;
		}
	}

	private void OnLevelUnload(string levelName)
	{
		UnloadAll();
	}

	/// <summary>
	/// 初始化
	/// </summary>
	private void Init()
	{
		// Creates one loader per name and keeps existing loaders by index, so a repeated Init only
		// adds loaders for names beyond the current count.
		for (int i = 0; i < _resourceList.Count; ++i)
		{
			AtlasUnloader loader = null;
			string asset = _resourceList[i];
			if (i < _resourceLoadList.Count)
			{
				loader = _resourceLoadList[i];
			}
			else
			{

				loader = new AtlasUnloader(asset);

				_resourceLoadList.Add(loader);
			}
		}
	}

	/// <summary>
	/// 卸载整个图集
	/// </summary>
	public void Unload(PanelType panelType)
	{
		// A loader reports no panels until its AtlasResource has been fetched, for example by the
		// UnLoad that UnloadAll issues. Until then it is skipped here and in Load.
		for (int i = 0; i < _resourceLoadList.Count; i++)
		{
			AtlasUnloader loader = _resourceLoadList[i];
			if (loader.IsContainPanel(panelType))
			{
				loader.UnLoad(panelType);
			}

		}
	}

	/// <summary>
	/// 加载整个图集
	/// </summary>
	public void Load(PanelType panelType)
	{
		for (int i = 0; i < _resourceLoadList.Count; i++)
		{
			AtlasUnloader loader = _resourceLoadList[i];
			if (loader.IsContainPanel(panelType))
			{
				loader.Load(panelType);
			}
		}
	}

    /// <summary>
    /// 卸载
    /// </summary>
    public void UnloadAll()
    {
        for (int i = 0; i < _resourceLoadList.Count; ++i)
        {
            // PanelType.None unloads every bind entry of each loader. A loader that has not loaded
            // yet first loads inside UnLoad.
            _resourceLoadList[i].UnLoad(PanelType.None);
        }
    }
}
