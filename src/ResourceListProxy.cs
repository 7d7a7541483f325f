/*
 * Keeps a list of ResourceList prefab names and loads them through ResourceListLoad wrappers,
 * synchronously or asynchronously. Wrappers are created lazily and match resource by index. Each
 * wrapper tracks whether its list is loaded or an async load is pending. Unload undoes each
 * wrapper, and IsLoaded reports whether every wrapper has finished.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ResourceListProxy : MonoBehaviour
{
    public List<string> resource;

    /// <summary>
    /// Filled by LoadEx, where entry i wraps resource[i] as it was on the first load. Later edits
    /// to resource do not rename existing wrappers.
    /// </summary>
    List<ResourceListLoad> _resourceLoadList = new List<ResourceListLoad>();

    public class ResourceListLoad
    {
        string _resourcePrefab;
        ResourceList _resourceList;
        bool _isLoaded;
        bool _isAysncLoading;
        
        public ResourceListLoad(string resourcePrefab)
        {
            _resourcePrefab = resourcePrefab;
        }

        /// <summary>
        /// A null result from the synchronous load leaves _isLoaded false, so a later call tries
        /// again.
        /// </summary>
        public void Load()
        {
            if (_resourcePrefab == string.Empty || _isLoaded)
                return;

            float timeS = Time.realtimeSinceStartup;

            // Uses the ResourcesManager singleton, while LoadAsync and UnLoad go through
            // ResourceManager.
            _resourceList = Singleton<ResourcesManager>.Instance.LoadAsset<ResourceList>(_resourcePrefab);
            if (_resourceList != null)
            {
                _resourceList.Load();
                _isLoaded = true;
            }

            if (Global.LOG)
                Debug.Log(string.Format("Finish load ResourceList {0}, elapsed {1}.", _resourcePrefab, Time.realtimeSinceStartup - timeS));
        }

        public void LoadAsync()
        {
            if (_resourcePrefab == string.Empty || _isLoaded || _isAysncLoading)
                return;

            // The flag blocks duplicate async requests until the callback runs or UnLoad clears
            // it.
            _isAysncLoading = true;
            Singleton<ResourceManager>.Instance.LoadPrefabAsync<ResourceList>(_resourcePrefab, ResourcePriority.High, false, OnResourceListLoaded);
        }

        void OnResourceListLoaded(UnityEngine.Object prefab, object param = null)
        {
            // A callback that arrives after UnLoad cleared the flag is ignored, so the list is not
            // marked loaded again.
            if (!_isAysncLoading)
                return;

            _resourceList = prefab as ResourceList;
            _resourceList.Load();
            _isAysncLoading = false;
            _isLoaded = true;
        }

        public void UnLoad()
        {
            if (_resourcePrefab == string.Empty)
                return;

            _isAysncLoading = false;

            // If the list was never loaded, this loads it synchronously first so the steps below
            // can unload it.
            if (_resourceList == null)
                Load();

            // Stops here when the synchronous load produced no list.
            if (!_isLoaded)
                return;

            _resourceList.Unload();
            // Releases the prefab through the manager after the list has unloaded its own assets.
            Singleton<ResourceManager>.Instance.UnloadPrefab(_resourcePrefab);

            _isLoaded = false;
        }

        public ResourceList ResourceList
        {
            get
            {
                return _resourceList;
            }
        }

        public bool IsLoaded
        {
            get
            {
                return _isLoaded;
            }
        }
    }

    public void Unload()
    {
        for (int i = 0; i < _resourceLoadList.Count; ++i)
        {
            var resList = _resourceLoadList[i];
            resList.UnLoad();
        }
    }

    public void Load()
    {
        LoadEx(false);
    }

    /// <summary>
    /// Reuses wrappers by index, so calling Load twice does not create duplicates, and wrappers
    /// that are already loaded return at once.
    /// </summary>
    void LoadEx(bool isAsync)
    {
        for (int i = 0; i < resource.Count; ++i)
        {
            ResourceListLoad resListLoad = null;
            string strKey = resource[i];
            if (i < _resourceLoadList.Count)
            {
                resListLoad = _resourceLoadList[i];
            }
            else
            {
                resListLoad = new ResourceListLoad(strKey);
                _resourceLoadList.Add(resListLoad);
            }

            if (isAsync)
            {
                resListLoad.LoadAsync();
            }
            else
            {
                resListLoad.Load();
            }
        }
    }

    public void LoadAsync()
    {
        LoadEx(true);
    }

    /// <summary>
    /// True when there are no wrappers, for example before the first Load or LoadAsync call.
    /// </summary>
    public bool IsLoaded
    {
        get
        {
            for (int i = 0; i < _resourceLoadList.Count; ++i)
            {
                if (!_resourceLoadList[i].IsLoaded)
                    return false;
            }

            return true;
        }
    }
}
