using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Where each prefab lives: the Resources folder and asset bundle of every asset name, and the
/// resources each actor needs. Loaded once as "ResourcePathConfigObj" by
/// ConfigManager.PreloadConfigAsset.
/// </summary>
public class ResourcePathConfig : ScriptableObject
{
    [SerializeField] PathConfig _path;

    public PathConfig Path { get { return _path; } }

    /// <summary>
    /// One asset: its name, its bundle and the index of its folder in PathConfig. A name that
    /// is not configured gives an entry whose name is empty.
    /// </summary>
    [Serializable]
    public struct ResourcePath
    {
        public string name;
        public string assetBundleName;
        public int pathIndex;
    }

    /// <summary>
    /// The prefabs, effects, missiles, sounds and shared actors one actor loads with it.
    /// </summary>
    [Serializable]
    public class ActorResourceConfig
    {
        public string name = string.Empty;
        [SerializeField] List<string> _prefabList = new List<string>();
        [SerializeField] List<string> _fxList = new List<string>();
        [SerializeField] List<string> _missileList = new List<string>();
        [SerializeField] List<ActorSharedResource> _sharedResourceList = new List<ActorSharedResource>();
        [SerializeField] string _soundGroupPrefab = string.Empty;
        [SerializeField] float _unloadDelay;
        public PrefabPriority prefabPriority;

        public List<string> PrefabList { get { return _prefabList; } }
        public List<string> FxList { get { return _fxList; } }
        public List<string> MissileList { get { return _missileList; } }
        public List<ActorSharedResource> SharedResourceList { get { return _sharedResourceList; } }
        public string SoundGroupPrefab { get { return _soundGroupPrefab; } }
        public float UnloadDelay { get { return _unloadDelay; } }
    }

    [Serializable]
    public class PathConfig
    {
        /// <summary>
        /// Folders under Resources, each ending with '/', indexed by ResourcePath.pathIndex.
        /// </summary>
        [SerializeField] List<string> _pathList = new List<string>();
        [SerializeField] List<ResourcePath> _resourcePathList = new List<ResourcePath>();
        [SerializeField] List<ActorResourceConfig> _actorResourceList = new List<ActorResourceConfig>();

        private Dictionary<string, ResourcePath> _resourcePaths;
        private Dictionary<string, ActorResourceConfig> _actorResources;

        /// <summary>
        /// The entry of name; an unknown name gives an entry with empty name and bundle.
        /// </summary>
        public ResourcePath GetResourcePath(string name)
        {
            BuildLookup();
            ResourcePath resPath;
            if (!_resourcePaths.TryGetValue(name, out resPath))
            {
                resPath.name = string.Empty;
                resPath.assetBundleName = string.Empty;
            }
            return resPath;
        }

        /// <summary>
        /// The folder of a configured entry.
        /// </summary>
        public string GetPath(ResourcePath resPath)
        {
            return _pathList[resPath.pathIndex];
        }

        /// <summary>
        /// The folder of name, or string.Empty when it is not configured; debug builds log the miss.
        /// </summary>
        public string GetPath(string name)
        {
            string path = FindPath(name);
            if (path == string.Empty && Global.DEBUG)
            {
                Debug.LogWarning("Can't find ResourcePath for: " + name);
            }
            return path;
        }

        /// <summary>
        /// Same as GetPath(string) without the warning, for names that may be absent.
        /// </summary>
        public string FindPath(string name)
        {
            ResourcePath resPath = GetResourcePath(name);
            return resPath.name == string.Empty ? string.Empty : GetPath(resPath);
        }

        /// <summary>
        /// An actor without an entry gets an empty one: no extra prefabs and no sound group.
        /// </summary>
        public ActorResourceConfig GetActorResourceConfig(string actorName)
        {
            BuildLookup();
            ActorResourceConfig config;
            if (!_actorResources.TryGetValue(actorName, out config))
            {
                config = new ActorResourceConfig();
                config.name = actorName;
                _actorResources.Add(actorName, config);
            }
            return config;
        }

        private void BuildLookup()
        {
            if (_resourcePaths != null)
            {
                return;
            }
            _resourcePaths = new Dictionary<string, ResourcePath>();
            for (int i = 0; i < _resourcePathList.Count; i++)
            {
                _resourcePaths[_resourcePathList[i].name] = _resourcePathList[i];
            }
            _actorResources = new Dictionary<string, ActorResourceConfig>();
            for (int i = 0; i < _actorResourceList.Count; i++)
            {
                _actorResources[_actorResourceList[i].name] = _actorResourceList[i];
            }
        }
    }
}
