/*
 * Holds scene configs keyed by SceneId for lookup, plus a serialized list used for ordered
 * navigation. LoadConfig fills only the dictionary; the list-based methods read _configList, which
 * only OnBeforeSerialize or Unity serialization fills. OnBeforeSerialize copies dictionary values
 * into the list and OnAfterDeserialize rebuilds the dictionary from it. The navigation helpers
 * treat scene ids as positions 1 to the list count.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SceneConfigs
{
    /// <summary>
    /// Lookup by SceneId, replaced wholesale by LoadConfig or OnAfterDeserialize.
    /// </summary>
    private Dictionary<int, SceneConfig> _configs;
    [SerializeField]
    private List<SceneConfig> _configList;

    /// <summary>
    /// Set after the first GetSceneList sort, so later calls return the list without sorting it
    /// again.
    /// </summary>
    private bool _isInit = false;

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, SceneConfig>(path, "SceneId");
    }
    public SceneConfig GetConfigById(int id)
    {
        SceneConfig config = null;
        _configs.TryGetValue(id,out config);
        // Logs only when Global.DEBUG is set; FindConfigById does the same lookup silently.
        if(config == null && Global.DEBUG){
            Debug.LogWarning("Failed to find SceneConfig config for: " + id);
        }
        return config;
    }
    public SceneConfig FindConfigById(int id)
    {
        SceneConfig config = null;
        _configs.TryGetValue(id,out config);
        return config;
    }

    public Dictionary<int, SceneConfig> Configs
    {
        get{
            return _configs;
        }
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, SceneConfig>();
        for(int i=0;i<_configList.Count;++i)
        {
            // Dictionary.Add throws if two list entries share a SceneId.
            _configs.Add(_configList[i].SceneId,_configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<SceneConfig>();
        _configList.AddRange(_configs.Values);
    }

    public List<SceneConfig> GetSceneList()
    {
        if (_isInit)
        {
            return _configList;
        }

        _isInit = true;

        _configList.Sort(SortSceneConfig);


        return _configList;
    }

    public SceneConfig GetSceneByIndex(int index)
    {
        // An out-of-range index falls back to the first element instead of throwing.
        if (index < 0 || index >= _configList.Count)
        {
            return _configList[0];
        }
        return _configList[index];
    }

    static int SortSceneConfig(SceneConfig left, SceneConfig right)
    {
        return left.SceneId < right.SceneId ? -1 : 1;
    }

    public SceneConfig GetLastScene()
    {
        var scenes = GetSceneList();
        if (scenes.Count == 0)
        {
            return null;
        }

        return scenes[scenes.Count - 1];
    }

    public SceneConfig GetFirstScene()
    {
        var scenes = GetSceneList();
        if (scenes.Count == 0)
        {
            return null;
        }
        return scenes[0];
    }

    public bool IsValidScene(int scene)
    {
        int sceneCount = GetSceneList().Count;
        // Only the scene count is checked: with 5 scenes, ids 1 to 5 pass and 0 or 6 fail.
        if (scene > sceneCount || scene < 1)
        {
            return false;
        }

        return true;
    }

    public int GetNextScene(int sceneId)
    {
        // With 5 scenes, GetNextScene(5) tries 6, which fails, so it stays at 5.
        int nextScene = sceneId + 1;
        if (!IsValidScene(nextScene))
        {
            return sceneId;
        }
        return nextScene;
    }

    public int GetPrevScene(int sceneId)
    {
        // GetPrevScene(1) tries 0, which fails, so it returns 1.
        int nextScene = sceneId - 1;
        if (!IsValidScene(nextScene))
        {
            return 1;
        }
        return nextScene;
    }

    public List<int> GetSceneLevelList(int id)
    {
        SceneConfig sceneInfo = GetConfigById(id);
        if (sceneInfo != null)
        {
            return sceneInfo.GetLevelList();
        }

        return null;
    }

    //根据关卡ID查找关卡所在章节
    public int GetSceneIdByLevelId(int levelId)
    {
        // Linear scan in dictionary order; the first scene whose Level array holds the id wins,
        // and 0 means no match.
        foreach (KeyValuePair<int, SceneConfig> kv in Configs)
        {
            SceneConfig sceneConfig = kv.Value;

            int[] levelArray = sceneConfig.Level;
            for (int i = 0; i < levelArray.Length; i++)
            {
                if (levelId == levelArray[i])
                {
                    return sceneConfig.SceneId;
                }
            }
        }

        return 0;
    }

    public int GetSceneLastLevelId(int chapterId)
    {
        List<int> list = GetSceneLevelList(chapterId);
        // The last entry of the scene's level list is taken as its final level.
        return list[list.Count - 1];
    }
}
