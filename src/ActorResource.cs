/*
 * Manages one actor's assets: textures, sound list, MasterAudio sound group, animations, the base
 * prefab and its missile and fx prefabs, named by adding suffixes to the base prefab name. Load
 * fetches them synchronously and LoadAsync fetches them through callbacks, both via
 * ResourcesManager. Each caller name is held once in a reference list: loading adds it,
 * UnloadResources removes it, and assets are freed only when the list is empty. Shared actors
 * named in the config are loaded, unloaded and prespawned recursively with this actor's base name
 * as their reference. Readiness properties poll ResourcesManager.IsFinishLoad and latch true into
 * flags, and Compare sorts by PrefabPriority, then LastUsedTime.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using DG.Tweening;
/*
 * 为了管理所有的Actor资源，每个Actor资源都由ＡctorResource进行管理
 */
public class ActorResource
{
    /// <summary>
    /// Doubles as the default reference name and as the pool key passed to every ResourcesManager
    /// spawn and despawn call.
    /// </summary>
    private string _basePrefabName;
    /// <summary>
    /// Always set to the base name plus "-Texture", even when the path config has no entry for it,
    /// so it is never empty.
    /// </summary>
    private string _texturePrefab;
    /// <summary>
    /// The sound group prefab name plus "-Op", or empty when the config has no sound group; empty
    /// turns off every sound list load and check.
    /// </summary>
    private string _soundListPrefab;
    /// <summary>
    /// The base name plus "-Anim" only when the path config finds it; otherwise empty, which the
    /// loaded checks treat as already loaded.
    /// </summary>
    private string _animationPrefab;

    /// <summary>
    /// Supplies the prefab, missile and fx lists, the shared actors, the unload delay and the
    /// priority used throughout.
    /// </summary>
    private ResourcePathConfig.ActorResourceConfig _resourceConfig;

    /// <summary>
    /// These three stay null until Load assigns them or a LoadAsync callback fires; UnloadResources
    /// frees the assets but leaves the fields set.
    /// </summary>
    private ActorAnimations _animations;
    private ActorTextures _textures;
    private ActorSoundList _sounds;

    /// <summary>
    /// Assigned only when MasterAudio does not already have this sound group.
    /// </summary>
    private DynamicSoundGroupCreator _soundGroup;
    private Transform _baseTransform;
    /// <summary>
    /// Both arrays are sized from the config lists; async callbacks write each slot by the index
    /// passed as param, so slot order follows list order whatever order loads finish in.
    /// </summary>
    private Transform[] _missilesTransform;
    private Transform[] _fxsTransform;

    /// <summary>
    /// Becomes true after the first Load or LoadAsync pass and is never set back to false here, so
    /// later calls take the reload branches.
    /// </summary>
    private bool _isInitialized = false;
    /// <summary>
    /// Latches for the readiness properties; once true they stop polling. Only the preload latch is
    /// cleared by UnloadResources.
    /// </summary>
    private bool _isResourceLoaded = false;
    private bool _isResourcePreloaded = false;
    private bool _isPrefabsLoaded = false;

    // 记录所有引用次数
    private List<string> _referenceList;
    /// <summary>
    /// float.MaxValue while referenced and the unscaled time of the last unload otherwise; it
    /// starts at 0, so never-loaded actors sort first in Compare.
    /// </summary>
    private float _lastUsedTime = 0f;
    // 定义构造函数
    public ActorResource(string basePrefabName)
    {
        _basePrefabName = basePrefabName;

        ResourcePathConfig.PathConfig pathConfig = ConfigManager.Instance.ResourcePath.Path;

        // The global builder is cleared before each name is built, so its earlier contents do not
        // leak into the names.
        System.Text.StringBuilder tempStringBuilder = Global.defaultStringBuilder;
        tempStringBuilder.Clear();
        _texturePrefab = tempStringBuilder.Append(_basePrefabName).Append("-Texture").ToString();
        // The looked-up path is used only for the debug warning; the texture name is kept either
        // way.
        string name = pathConfig.FindPath(_texturePrefab);
        if (name == string.Empty && Global.DEBUG)
        {
            Debug.LogWarning(string.Format("Actor {0} not have ActorTextures!", _basePrefabName));
        }

        _resourceConfig = pathConfig.GetActorResourceConfig(_basePrefabName);
        string groupPrefab = _resourceConfig.SoundGroupPrefab;

        // An empty sound group name leaves the sound list name empty as well.
        if (groupPrefab != string.Empty)
        {
            tempStringBuilder.Clear();
            _soundListPrefab = tempStringBuilder.Append(groupPrefab).Append("-Op").ToString();
        }
        else
        {
            _soundListPrefab = string.Empty;
        }

        tempStringBuilder.Clear();
        // For a base name "Hero01" this builds "Hero01-Anim", which is kept only if FindPath
        // returns a non-empty path.
        string li2dName = tempStringBuilder.Append(_basePrefabName).Append("-Anim").ToString();
        name = pathConfig.FindPath(li2dName);
        _animationPrefab = name != string.Empty ? li2dName : string.Empty;

        _referenceList = new List<string>();
    }

    public string BasePrefabName
    {
        get { return _basePrefabName; }
    }

    // 存活时间
    public float UnloadDelay
    {
        get { return _resourceConfig.UnloadDelay; }
    }

    // 预加载优先级
    public PrefabPriority PrefabPriority
    {
        get { return _resourceConfig.prefabPriority; }
    }

    // 获取LastUsedTime
    public float LastUsedTime
    {
        get { return _lastUsedTime; }
    }

    public List<ActorSharedResource> SharedResourceList
    {
        get { return _resourceConfig.SharedResourceList; }
    }
    // 获取人物资源列表.
    public ActorAnimations GetAnimations()
    {
        // An actor without an animation name returns null without trying to load.
        if (string.IsNullOrEmpty(_animationPrefab))
        {
            return null;
        }

        // Falls back to a synchronous Load without prefabs, which also adds the base-name
        // reference. When the actor is already initialized, that Load does not assign _animations,
        // so null can still come back.
        if (_animations == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarningFormat("not loaded actor resource: {0}", _basePrefabName);
            }

            Load(true, false);
        }
        return _animations;
    }

    public ActorTextures GetTextureList()
    {
        // Same lazy-load fallback as GetAnimations; once initialized, Load reloads textures only
        // when the preload latch is false.
        if (string.IsNullOrEmpty(_texturePrefab))
        {
            return null;
        }

        if (_textures == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarningFormat("not loaded actor resource: {0}", _basePrefabName);
            }
            Load(true, false);
        }
        return _textures;
    }

    public ActorSoundList GetSoundList()
    {
        // With no sound list configured this returns null at once.
        if (string.IsNullOrEmpty(_soundListPrefab))
        {
            return null;
        }
        if (_sounds == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarningFormat("not loaded actor resource: {0}", _basePrefabName);
            }
            Load(true, false);
        }
        return _sounds;
    }

    public void DespawnFxInstance()
    {
        ResourcesManager resourceManager = ResourcesManager.Instance;
        List<string> prefabs = _resourceConfig.MissileList;
        ActorResourceManager actorManager = ActorResourceManager.Instance;
        // For each missile and fx prefab, prespawns one instance under this actor's pool when
        // ActorResourceManager reports it as not prespawned, then returns every spawned instance
        // of it.
        for (int i = 0; i < prefabs.Count; i++)
        {
            string prefabName = prefabs[i];
            if (!actorManager.IsPrespawned(prefabName))
            {
                resourceManager.PreSpawn(_basePrefabName, prefabName, 1);
            }
           
            resourceManager.DespawnAll(_basePrefabName, prefabName);
        }
        prefabs = _resourceConfig.FxList;
        for (int i = 0; i < prefabs.Count; i++)
        {
            string prefabName = prefabs[i];
            if (!actorManager.IsPrespawned(prefabName))
            {
                resourceManager.PreSpawn(_basePrefabName, prefabName, 1);
            }
            resourceManager.DespawnAll(_basePrefabName, prefabName);
        }
    }
    // 回收所有Instance
    public void DespawnAllInstance()
    {
        ResourcesManager resourceManager = ResourcesManager.Instance;
        // Returns instances from PrefabList rather than only the base prefab, then from the
        // missile and fx lists.
        List<string> prefabs = _resourceConfig.PrefabList;
        for (int i = 0, len = prefabs.Count; i < len; i++)
        {
            resourceManager.DespawnAll(_basePrefabName, prefabs[i]);
        }

        prefabs = _resourceConfig.MissileList;
        for (int i = 0; i < prefabs.Count; i++)
        {
            resourceManager.DespawnAll(_basePrefabName, prefabs[i]);
        }
        prefabs = _resourceConfig.FxList;
        for (int i = 0; i < prefabs.Count; i++)
        {
            resourceManager.DespawnAll(_basePrefabName, prefabs[i]);
        }
    }

    public bool IsAllDespawned()
    {
        ResourcesManager resourceManager = ResourcesManager.Instance;
        // Returns false at the first prefab with any instance still spawned; empty lists give
        // true.
        List<string> prefabs = _resourceConfig.PrefabList;
        int cnt = prefabs.Count;
        for (int i = 0; i < cnt; i++)
        {
            if (resourceManager.GetSpawnedCount(_basePrefabName, prefabs[i]) > 0)
            {
                return false;
            }
        }
        prefabs = _resourceConfig.MissileList;
        cnt = prefabs.Count;
        for (int i = 0; i < cnt; i++)
        {
            if (resourceManager.GetSpawnedCount(_basePrefabName, prefabs[i]) > 0)
            {
                return false;
            }
        }
        prefabs = _resourceConfig.FxList;
        cnt = prefabs.Count;
        for (int i = 0; i < cnt; i++)
        {
            if (resourceManager.GetSpawnedCount(_basePrefabName, prefabs[i]) > 0)
            {
                return false;
            }
        }
        return true;
    }

    public void UnloadResources(string reference = "", bool updateUsedTime = true, int unloadReferenceCount = 0)
    {
        // Before the first load there is nothing to free, so the reference list is left untouched.
        if (!_isInitialized)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Actor {0} resources not loaded!", _basePrefabName));
            }
            return;
        }

        if (string.IsNullOrEmpty(reference))
        {
            reference = _basePrefabName;
        }
        // Removes one occurrence; an unknown name is a no-op and does not stop the unload. With
        // references {"A","B"}, releasing "A" leaves one and returns, and releasing "B" then frees
        // everything.
        bool bContains = _referenceList.Remove(reference);
        if (bContains && Global.LOG)
        {
            Debug.Log(string.Format("Actor resource {0} release reference {1}, count {2}!", _basePrefabName, reference, _referenceList.Count));
        }

        if (_referenceList.Count > 0)
        {
            return;
        }

        ResourcesManager resourcesManager = ResourcesManager.Instance;
        // The fields are read directly, so unloading never starts a load or adds a reference.
        ActorAnimations animations = _animations;
        if (animations != null)
        {
            // Animation and texture objects get their own unload call before their assets are
            // released; the sound list asset is only released.
            animations.UnLoad();
            resourcesManager.UnloadAsset(_animationPrefab);
        }

        ActorTextures textures = _textures;
        if (textures != null)
        {
            textures.Unload();
            resourcesManager.UnloadAsset(_texturePrefab);
        }
        ActorSoundList soundList = _sounds;
        if (soundList != null)
        {
            resourcesManager.UnloadAsset(_soundListPrefab);
        }

        for (int i = 0; i < _resourceConfig.MissileList.Count; i++)
        {
            string prefab = _resourceConfig.MissileList[i];

            resourcesManager.UnloadAsset(prefab);
        }

        for (int i = 0; i < _resourceConfig.FxList.Count; i++)
        {
            string prefab = _resourceConfig.FxList[i];
            resourcesManager.UnloadAsset(prefab);
        }

        // The base prefab and the sound group asset are released by name; the MasterAudio group
        // instance created during loading is not touched here.
        resourcesManager.UnloadAsset(_basePrefabName);

        if (_resourceConfig.SoundGroupPrefab != string.Empty)
        {
            resourcesManager.UnloadAsset(_resourceConfig.SoundGroupPrefab);
        }
        // Clearing the preload latch makes the next Load or LoadAsync fetch textures and the sound
        // list again.
        IsResourcePreloaded = false;

        // Passing false leaves _lastUsedTime at float.MaxValue, so Compare still orders this actor
        // as in use.
        if (updateUsedTime)
        {
            _lastUsedTime = Time.unscaledTime;
        }

        // Reached only once this actor's own references are gone; each shared actor then drops the
        // reference named after this actor.
        List<ActorSharedResource> sharedResList = _resourceConfig.SharedResourceList;
        int cnt = sharedResList.Count;
        if (cnt > 0)
        {
            ActorResourceManager actorManager = ActorResourceManager.Instance;
            for (int i = 0; i < cnt; i++)
            {
                ActorResource shareRes = actorManager.GetActorResource(sharedResList[i].actor);
                shareRes.UnloadResources(_basePrefabName, updateUsedTime, 0);
            }
        }
    }

    public void Load(bool forcePreload = true, bool isIncludePrefabs = true, string reference = "")
    {
        ResourcesManager resourceManager = ResourcesManager.Instance;
        // Once initialized, only missing pieces are fetched: textures and the sound list when the
        // preload latch is false, and prefabs when IsPrefabsLoaded is false.
        if (_isInitialized)
        {
            if (forcePreload && !IsResourcePreloaded)
            {
                _textures = resourceManager.LoadAsset<ActorTextures>(_texturePrefab);

                if (_soundListPrefab != string.Empty)
                {
                    _sounds = resourceManager.LoadAsset<ActorSoundList>(_soundListPrefab);
                    // The sound list object is loaded right after its asset is fetched.
                    _sounds.Load();
                }
            }

            if (isIncludePrefabs && !IsPrefabsLoaded)
            {
                // Prefabs are only preloaded in this branch; the transform fields are not
                // reassigned.
                resourceManager.PreLoadAsset<Transform>(_basePrefabName);

                List<string> prefabs = _resourceConfig.MissileList;
                for (int i = 0; i < prefabs.Count; i++)
                {
                    resourceManager.PreLoadAsset<Transform>(prefabs[i]);
                }
                prefabs = _resourceConfig.FxList;
                for (int i = 0; i < prefabs.Count; i++)
                {
                    resourceManager.PreLoadAsset<Transform>(prefabs[i]);
                }
            }
        }
        else
        {
            _textures = resourceManager.LoadAsset<ActorTextures>(_texturePrefab);

            string soundGroup = _resourceConfig.SoundGroupPrefab;
            // The creator is instanced only when MasterAudio lacks the group, so an existing group
            // is not added twice.
            if (soundGroup != string.Empty && !MasterAudio.SoundGroupExists(soundGroup))
            {
                _soundGroup = resourceManager.LoadAsset<DynamicSoundGroupCreator>(soundGroup);
                ResourcesManager.CreateInstance<DynamicSoundGroupCreator>(_soundGroup);
            }

            if (_soundListPrefab != string.Empty)
            {
                _sounds = resourceManager.LoadAsset<ActorSoundList>(_soundListPrefab);
                _sounds.Load();
            }
            if (_animationPrefab != string.Empty)
            {
                _animations = resourceManager.LoadAsset<ActorAnimations>(_animationPrefab);
            }

            // With isIncludePrefabs false the transforms stay unset, but initialization is still
            // marked, so a later call with prefabs takes the preload branch.
            if (isIncludePrefabs)
            {
                _baseTransform = resourceManager.LoadAsset<Transform>(_basePrefabName);

                List<string> prefab = _resourceConfig.MissileList;
                _missilesTransform = new Transform[prefab.Count];
                for (int i = 0; i < prefab.Count; i++)
                {
                    _missilesTransform[i] = resourceManager.LoadAsset<Transform>(prefab[i]);
                }
                prefab = _resourceConfig.FxList;
                _fxsTransform = new Transform[prefab.Count];
                for (int i = 0; i < prefab.Count; i++)
                {
                    _fxsTransform[i] = resourceManager.LoadAsset<Transform>(prefab[i]);
                }
            }
            // Set after all synchronous loads above have returned.
            _isInitialized = true;
        }

        if (string.IsNullOrEmpty(reference))
        {
            reference = _basePrefabName;
        }

        // A name is held at most once, so repeated loads from one caller need a single unload to
        // release it.
        if (!_referenceList.Contains(reference))
        {
            _referenceList.Add(reference);
            if (Global.LOG)
            {
                Debug.Log(string.Format("Actor resource {0} add reference {1}, count {2}!", _basePrefabName, reference, _referenceList.Count));
            }
        }
        // float.MaxValue marks the actor as in use for Compare until UnloadResources records a
        // real time.
        _lastUsedTime = float.MaxValue;

        List<ActorSharedResource> sharedResList = _resourceConfig.SharedResourceList;
        int cnt = sharedResList.Count;
        if (cnt > 0)
        {
            ActorResourceManager actorManager = ActorResourceManager.Instance;
            for (int i = 0; i < cnt; i++)
            {
                ActorSharedResource sharedRes = sharedResList[i];
                ActorResource shareResource = actorManager.GetActorResource(sharedRes.actor);
                // Shared actors are loaded with the same flags and with this actor's base name as
                // their reference, matching the release in UnloadResources.
                shareResource.Load(forcePreload, isIncludePrefabs, _basePrefabName);
            }
        }
    }

    // 不能每个Actor load不同资源。
    public void LoadAsync(bool forcePreload = true, bool isIncludePrefabs = true, string reference = "")
    {
        ResourcesManager resourceManager = ResourcesManager.Instance;
        // Both conditions are needed; while a first async load is still pending, IsResourceLoaded
        // is false, so a second call goes to the else branch, issues every load again and replaces
        // the missile and fx arrays.
        if (_isInitialized && IsResourceLoaded)
        {
            if (forcePreload && !IsResourcePreloaded)
            {
                if (Global.LOG)
                {
                    Debug.Log(string.Format("Reload actor resource async: {0}, {1}, {2}", _basePrefabName, forcePreload, Time.unscaledTime));
                }
                // Only preloads; the fields keep the objects from the earlier load, since
                // unloading never nulls them.
                resourceManager.PreLoadAssetAsyn<ActorTextures>(_texturePrefab);

                if (_soundListPrefab != string.Empty)
                {
                    resourceManager.PreLoadAssetAsyn<ActorSoundList>(_soundListPrefab);
                }
            }

            if (isIncludePrefabs && !IsPrefabsLoaded)
            {
                resourceManager.PreLoadAssetAsyn<Transform>(_basePrefabName);

                List<string> prefabs = _resourceConfig.MissileList;
                for (int i = 0; i < prefabs.Count; i++)
                {
                    resourceManager.PreLoadAssetAsyn<Transform>(prefabs[i]);
                }
                prefabs = _resourceConfig.FxList;
                for (int i = 0; i < prefabs.Count; i++)
                {
                    resourceManager.PreLoadAssetAsyn<Transform>(prefabs[i]);
                }
            }
        }
        else
        {
            // The callback stores the asset; IsResourceLoaded polls these fields to tell when all
            // callbacks have fired.
            resourceManager.LoadAssetAsyn<ActorTextures>(_texturePrefab, delegate (string assetName, ActorTextures asset, object param)
            {
                _textures = asset;
            }, null);


            string soundGroup = _resourceConfig.SoundGroupPrefab;
            if (soundGroup != string.Empty && !MasterAudio.SoundGroupExists(soundGroup))
            {
                resourceManager.LoadAssetAsyn<DynamicSoundGroupCreator>(soundGroup, delegate (string assetName, DynamicSoundGroupCreator asset, object param) {
                    _soundGroup = asset;
                    // The creator is instanced inside the callback, so the group appears in
                    // MasterAudio only after the asset arrives.
                    ResourcesManager.CreateInstance<DynamicSoundGroupCreator>(asset);
                }, null);
            }

            if (!string.IsNullOrEmpty(_soundListPrefab))
            {
                // Unlike Load, this callback does not call Load on the sound list.
                resourceManager.LoadAssetAsyn<ActorSoundList>(_soundListPrefab,
                            delegate (string assetName, ActorSoundList asset, object param)
                                {
                                    _sounds = asset;
                                }, null);
            }
            if (!string.IsNullOrEmpty(_animationPrefab))
            {
                resourceManager.LoadAssetAsyn<ActorAnimations>(_animationPrefab,
                        delegate (string assetName, ActorAnimations asset, object param)
                        {
                            _animations = asset;
                        }, null);
            }

            if (isIncludePrefabs)
            {
                resourceManager.LoadAssetAsyn<Transform>(_basePrefabName, delegate (string assetName, Transform asset, object param)
                {
                    _baseTransform = asset;
                }, null);

                List<string> prefab = _resourceConfig.MissileList;
                _missilesTransform = new Transform[prefab.Count];
                for (int i = 0; i < prefab.Count; i++)
                {
                    // The loop index is boxed as param and unboxed in the callback. For a list
                    // [m0, m1] where m1 finishes first, slot 1 is filled and slot 0 stays null
                    // until m0 arrives.
                    resourceManager.LoadAssetAsyn<Transform>(prefab[i],
                        delegate (string assetName, Transform asset, object param)
                        {
                            int index = (int)param;
                            _missilesTransform[index] = asset;
                        }, i);
                }
                prefab = _resourceConfig.FxList;
                _fxsTransform = new Transform[prefab.Count];
                for (int i = 0; i < prefab.Count; i++)
                {
                    resourceManager.LoadAssetAsyn<Transform>(prefab[i],
                        delegate (string assetName, Transform asset, object param)
                        {
                            int index = (int)param;
                            _fxsTransform[index] = asset;
                        }, i);
                }
            }
            // Marked before any callback runs, so readiness has to be checked with IsLoaded, not
            // with this flag.
            _isInitialized = true;

            if(Global.LOG)
            {
                Debug.Log(string.Format("Load actor resource async: {0}, {1}", _basePrefabName, Time.unscaledTime));
            }
        }

        if (string.IsNullOrEmpty(reference))
        {
            reference = _basePrefabName;
        }

        // Reference handling matches Load: each distinct name is added once and the actor is
        // marked as in use.
        if (!_referenceList.Contains(reference))
        {
            _referenceList.Add(reference);
            if (Global.LOG)
            {
                Debug.Log(string.Format("Actor resource {0} add reference {1}, count {2}!", _basePrefabName, reference, _referenceList.Count));
            }
        }
        _lastUsedTime = float.MaxValue;

        List<ActorSharedResource> sharedResList = _resourceConfig.SharedResourceList;
        int cnt = sharedResList.Count;
        if (cnt > 0)
        {
            ActorResourceManager actorManager = ActorResourceManager.Instance;
            for (int i = 0; i < cnt; i++)
            {
                ActorSharedResource sharedRes = sharedResList[i];
                ActorResource shareResource = actorManager.GetActorResource(sharedResList[i].actor);
                // Shared actors are loaded asynchronously with the same flags and this actor's
                // base name as their reference.
                shareResource.LoadAsync(forcePreload, isIncludePrefabs, _basePrefabName);
            }
        }
    }

    //判断有共享资源的actor是不是load了所有的sharedResource，即不只是贴图，因为有可能有的会重复引用。
    public bool IsSharedActorNecessaryPrefabLoad()
    {
        //检查共享资源
        List<ActorSharedResource> sharedResList = _resourceConfig.SharedResourceList;
        // Only each shared actor's texture is checked, not its animations or prefabs; no shared
        // actors gives true.
        int cnt = sharedResList.Count;
        if (cnt > 0)
        {
            ActorResourceManager actorManager = ActorResourceManager.Instance;
            for (int i = 0; i < cnt; i++)
            {
                ActorSharedResource sharedRes = sharedResList[i];
                ActorResource shareResource = actorManager.GetActorResource(sharedRes.actor);
                if (!shareResource.IsTexturePrefabLoaded)
                {
                    return false;
                }
            }
        }

        return true;
    }
    // 为了加载必要资源
    public bool IsNecessaryPrefabLoad(bool isGlobalResource = false) //isGlobalResource bool 这里参数默认是false, 并没有加多个if
    {
        // 可以只加载贴图动画不加载声音
        if (!IsTexturePrefabLoaded)
        {
            // Textures and animations are required; sound is not checked here.
            return false;
        }
        if (!IsAnimationPrefabLoaded)
        {
            return false;
        }
        // The three global battle assets are required only when isGlobalResource is true.
        if (!IsGloablResourceLoadFinish && isGlobalResource)
        {
            return false;
        }
        if (!IsSharedActorNecessaryPrefabLoad())
        {
            return false;
        }
        return true;
    }
    // 自适应是否添加小怪贴图
    public bool IsTexturePrefabLoaded
    {
        get
        {
            // An empty name counts as loaded; otherwise this is a live poll with no latch.
            if (string.IsNullOrEmpty(_texturePrefab))
            {
                return true;
            }
            ResourcesManager resourceManager = ResourcesManager.Instance;
            if (!resourceManager.IsFinishLoad(_texturePrefab))
            {
                return false;
            }
            return true;
        }
    }
    public bool IsAnimationPrefabLoaded
    {
        get
        {
            if (string.IsNullOrEmpty(_animationPrefab))
            {
                return true;
            }
            ResourcesManager resourceManager = ResourcesManager.Instance;
            if (!resourceManager.IsFinishLoad(_animationPrefab))
            {
                return false;
            }
            return true;
        }
    }
    public bool IsResourcePreloaded
    {
        get
        {
            // Needs textures and, when configured, the sound list to be finished; the first full
            // success latches true until UnloadResources clears it.
            if (_isResourcePreloaded)
            {
                return true;
            }
            if(!IsTexturePrefabLoaded)
            {
                return false;
            }
            ResourcesManager resourceManager = ResourcesManager.Instance;

            if (!string.IsNullOrEmpty(_soundListPrefab) && !resourceManager.IsFinishLoad(_soundListPrefab))
            {
                return false;
            }
            _isResourcePreloaded = true;
            return true;
        }
        private set
        {
            _isResourcePreloaded = value;
        }
    }
    private bool IsResourceLoaded
    {
        get
        {
            // Checks the fields assigned by Load or the async callbacks, plus the sound group's
            // presence in MasterAudio; once true it latches, and nothing in this class clears it.
            if (_isResourceLoaded)
            {
                return true;
            }
            if (_textures == null)
            {
                return false;
            }

            if (_soundListPrefab != string.Empty && _sounds == null)
            {
                return false;
            }

            string soundGroup = _resourceConfig.SoundGroupPrefab;
            if (!string.IsNullOrEmpty(soundGroup) && !MasterAudio.SoundGroupExists(soundGroup))
            {
                return false;
            }

            if (_animationPrefab != string.Empty && _animations == null)
            {
                return false;
            }
            _isResourceLoaded = true;
            return true;
        }
    }

    public bool IsPrefabsLoaded
    {
        get
        {
            // Needs the base, missile and fx prefabs all finished. UnloadResources does not clear
            // this latch, so after it turns true the prefab preload branches of Load and LoadAsync
            // are skipped unless a caller sets it back to false.
            if (_isPrefabsLoaded)
            {
                return true;
            }
            ResourcesManager resourceManager = ResourcesManager.Instance;
            if (!resourceManager.IsFinishLoad(_basePrefabName))
            {
                return false;
            }
            List<string> prefabs = _resourceConfig.MissileList;
            for (int i = 0; i < prefabs.Count; i++)
            {
                if (!resourceManager.IsFinishLoad(prefabs[i]))
                {
                    return false;
                }
            }
            prefabs = _resourceConfig.FxList;
            for (int i = 0; i < prefabs.Count; i++)
            {
                if (!resourceManager.IsFinishLoad(prefabs[i]))
                {
                    return false;
                }
            }
            _isPrefabsLoaded = true;
            return true;
        }
        set
        {
            _isPrefabsLoaded = value;
        }
    }

    //全局资源加载完成
    public bool IsGloablResourceLoadFinish
    {
        get
        {
            ResourcesManager resourceManager = ResourcesManager.Instance;
            // These three fixed asset names are polled on every read with no latch.
            if (!resourceManager.IsFinishLoad("Battle"))
            {
                return false;
            }
            if (!resourceManager.IsFinishLoad("BattleExtra"))
            {
                return false;
            }
            if (!resourceManager.IsFinishLoad("Buff"))
            {
                return false;
            }
            return true;
        }
    }

    public bool IsLoaded(bool isIncludePrefabs = true, bool isPreloadResource = true)
    {
        // Checks run in sequence, each only while the previous one passed: resources, then the
        // preload when requested, then prefabs when requested, then every shared actor.
        if (!_isInitialized)
        {
            return false;
        }
        bool finish = IsResourceLoaded;
        if(finish && isPreloadResource)
        {
            finish = IsResourcePreloaded;
        }
        if (finish && isIncludePrefabs)
        {
            finish = IsPrefabsLoaded;
        }
        List<ActorSharedResource> sharedResList = _resourceConfig.SharedResourceList;
        int cnt = sharedResList.Count;
        if (finish && cnt > 0)
        {
            ActorResourceManager actorManager = ActorResourceManager.Instance;
            for (int i = 0; i < cnt; i++)
            {
                ActorSharedResource sharedRes = sharedResList[i];
                ActorResource shareResource = actorManager.GetActorResource(sharedRes.actor);
                // Prefabs are excluded only for the shared entry that is resource-only.
                bool includeSharedPrefabs = isIncludePrefabs && !sharedRes.isOnlyResource;
                // Stops at the first shared actor that is not ready. For example, with
                // isIncludePrefabs true, a resource-only shared entry is checked without prefabs
                // while the others are checked with them.
                finish =  shareResource.IsLoaded(includeSharedPrefabs, isPreloadResource);
                if (!finish)
                {
                    break;
                }
            }
        }
        return finish;
    }

    // 调用Resources.PreSpawn 减少运行期间内存分配。
    public void PreSpawn(int preloadCount, bool forcePreSpawn, bool forcePreload)
    {
        ResourcesManager resManager = ResourcesManager.Instance;
        // This actor's own work runs only when forced or when its base pool is not yet prespawned;
        // the shared actors below are visited either way.
        if (forcePreSpawn || !resManager.IsPreSpawned(_basePrefabName, _basePrefabName))
        {
            float currentTime = Time.realtimeSinceStartup;
            if (Global.LOG)
            {
                Debug.Log(string.Format("Start pre spawn actor: {0}, force preload {1}.", _basePrefabName, forcePreload));
            }

            PrefabConfig prefabConfig = SceneSingleton<PrefabConfig>.Instance;

            // Load ensures the assets exist before pooling and adds the base-name reference.
            Load(forcePreload);

            resManager.PreSpawn(this._basePrefabName, this._basePrefabName, preloadCount);
            resManager.PreSpawnTexture(this._basePrefabName, this._texturePrefab, preloadCount);
            // The animation name may be empty when the actor has none; it is passed on as is.
            resManager.PreSpawnAnimation(this._basePrefabName, this._animationPrefab, preloadCount);
            List<string> prefabs = _resourceConfig.MissileList;
            if (prefabs.Count > 0)
            {
                for (int i = 0; i < prefabs.Count; i++)
                {
                    string prefab = prefabs[i];
                    // Each missile or fx count is the per-prefab config count times preloadCount;
                    // with preloadCount 2 and a config count of 3, six instances are prespawned.
                    int cnt = prefabConfig.GetConfig(prefab).preloadCount;
                    resManager.PreSpawn(this._basePrefabName, prefab, preloadCount * cnt);
                }
            }
            prefabs = _resourceConfig.FxList;
            if (prefabs.Count > 0)
            {
                for (int i = 0; i < prefabs.Count; i++)
                {
                    string prefab = prefabs[i];
                    int cnt = prefabConfig.GetConfig(prefab).preloadCount;
                    resManager.PreSpawn(this._basePrefabName, prefab, preloadCount * cnt);
                }
            }
            if (Global.LOG)
            {
                // The elapsed time is measured in real seconds since currentTime was taken before
                // loading.
                Debug.Log(string.Format("Finish pre spawn actor: {0}, elapsed: {1}", _basePrefabName, Time.realtimeSinceStartup - currentTime));
            }
        }

        //预加载共享资源
        List<ActorSharedResource> sharedResList = _resourceConfig.SharedResourceList;
        int sharedResCount = sharedResList.Count;
        if (sharedResCount > 0)
        {
            ActorResourceManager actorManager = ActorResourceManager.Instance;
            for (int i = 0; i < sharedResList.Count; i++)
            {
                ActorSharedResource sharedRes = sharedResList[i];
                ActorResource shareResource = actorManager.GetActorResource(sharedRes.actor);
                // Shared actors receive the same counts and flags.
                shareResource.PreSpawn(preloadCount, forcePreSpawn, forcePreload);
            }
        }
    }

    // 为了根据不同的 Actor 个体而不是 Prefab 的加载优先级排序, 方便我们的加载逻辑, 这里排序了 PrefabPriority 和 LastUsedTime
    public static int Compare(ActorResource l, ActorResource r)
    {
        // Sorts ascending by priority, then by LastUsedTime. With equal priority, an actor
        // unloaded at time 12.5 gets -1 against one still in use (float.MaxValue), so actors freed
        // longer ago come first.
        if (l.PrefabPriority < r.PrefabPriority)
        {
            return -1;
        }
        if (l.PrefabPriority > r.PrefabPriority)
        {
            return 1;
        }

        if (l.LastUsedTime < r.LastUsedTime)
        {
            return -1;
        }
        if (l.LastUsedTime > r.LastUsedTime)
        {
            return 1;
        }

        // Equal priority and equal time give 0, including two actors that are both in use.
        return 0;
    }
}
