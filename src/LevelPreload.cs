/*
 * Prepares a level's scene prefabs and voices when the level loads. Awake takes prefab settings
 * from the LevelManager context when it names one; otherwise it writes the inspector values back
 * into that context. It then creates the listed prefabs at once and, if one is set, loads one more
 * prefab asynchronously while level start stays paused. Start queues dialogue and guide voices.
 * Asset names of created instances without DontDestroyOnLoad are collected and unloaded in
 * OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelPreload : MonoBehaviour
{
    public TagNamePair[] preloadPrefabList;
    public string asyncPreloadPrefab;
    public Vector3 asyncPreloadPrefabBasePos;
    public int[] preloadVoiceList;
    public int preloadGuideVoice;

    /// <summary>
    /// Objects carrying DontDestroyOnLoad are left out of this list, so their assets are not
    /// unloaded when this component is destroyed.
    /// </summary>
    private List<string> _loadedGameNameList;

    private void OnDestroy()
    {
        preloadPrefabList = null;
        preloadVoiceList = null;
        
        // The list is created in Awake, so this loop relies on Awake having run.
        for (int i = 0; i < _loadedGameNameList.Count; i++)
        {
            Singleton<ResourcesManager>.Instance.UnloadAsset(_loadedGameNameList[i]);
        }
    }

    private void Awake()
    {
        _loadedGameNameList = new List<string>();

        // 处理关卡上下文：预加载预制体列表
        LevelManager levelMgr = Singleton<LevelManager>.Instance;
        LevelContext context = levelMgr.LevelContext;

        // When the context names either prefab, the inspector list is replaced by one untagged
        // entry; if context.preloadPrefab is empty, CreateInstance skips that entry.
        if (!string.IsNullOrEmpty(context.preloadPrefab) || !string.IsNullOrEmpty(context.asyncPreloadPrefab))
        {
            preloadPrefabList = new TagNamePair[] { new TagNamePair { tag = string.Empty, name = context.preloadPrefab } };
            asyncPreloadPrefab = context.asyncPreloadPrefab;
            asyncPreloadPrefabBasePos = context.asyncPreloadPrefabBasePos;
        }
        else
        {
            // Only the name of the first inspector entry is stored in the context; an empty list
            // stores an empty string.
            var name = preloadPrefabList.Length > 0 ? preloadPrefabList[0].name : string.Empty;
            levelMgr.LevelContext = new LevelContext(name, asyncPreloadPrefab, asyncPreloadPrefabBasePos);
        }

        if (Global.DATA_LOG)
            Debug.LogFormat("LevelPreload Awake:{0}", Time.realtimeSinceStartup);

        for (int i = 0; i < preloadPrefabList.Length; i++)
        {
            CreateInstance(preloadPrefabList[i]);
        }

        if (!string.IsNullOrEmpty(asyncPreloadPrefab))
        {
            PreloadPrefabAsync();
        }
    }

    private void PreloadPrefabAsync()
    {
        var levelMgr = Singleton<LevelManager>.Instance;
        // Level start stays paused until the async load answers, with the prefab or a null asset.
        levelMgr.LevelStartPause();

        var resMgr = Singleton<ResourcesManager>.Instance;
        GameObject instance = null;
        resMgr.LoadAssetAsyn<GameObject>(asyncPreloadPrefab, (name, asset, param) =>
        {
            if (asset == null)
            {
                Debug.LogErrorFormat("Failed to load scene prefab: {0}", asyncPreloadPrefab);
            }
            else
            {
                instance = ResourcesManager.CreateInstance(asset);
                instance.transform.position = asyncPreloadPrefabBasePos;
                if (instance.GetComponent<DontDestroyOnLoad>() == null)
                {
                    _loadedGameNameList.Add(name);
                }
            }

            // Resume runs on failure as well as success and balances the earlier LevelStartPause,
            // so a failed load does not block level start.
            levelMgr.LevelStartResume();
        }, null);
    }

    private void Start()
    {
        // 预加载对话语音
        LevelBackgroundMusic bgm = Singleton<LevelBackgroundMusic>.Instance;
        for (int i = 0; i < preloadVoiceList.Length; i++)
        {
            bgm.ChangeVoicePlaylist(preloadVoiceList[i]);
        }

        // Zero means there is no guide voice to queue.
        if (preloadGuideVoice != 0)
            bgm.ChangeGuideVoicePlaylist(preloadGuideVoice);
    }

    #region Preload Logic

    private void CreateInstance(TagNamePair preafabConfig)
    {
        string tag = preafabConfig.tag;
        string name = preafabConfig.name;
        if (string.IsNullOrEmpty(name))
            return;

        // If any object with this tag already exists in the scene, the prefab is neither loaded
        // nor created.
        if (!string.IsNullOrEmpty(tag) && GameObject.FindWithTag(tag))
            return;

        GameObject prefab = Singleton<ResourcesManager>.Instance.LoadAsset<GameObject>(name);
        // When the asset can't be loaded, nothing is created and nothing is recorded for
        // unloading.
        if (prefab != null)
        {
            GameObject instance = ResourcesManager.CreateInstance(prefab);
            if (instance.GetComponent<DontDestroyOnLoad>() == null)
            {
                _loadedGameNameList.Add(name);
            }
        }
    }

    #endregion Preload Logic
}
