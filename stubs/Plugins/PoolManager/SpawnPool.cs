// Stand-in of PathologicalGames PoolManager's SpawnPool, PrefabPool and SpawnPoolsDict (not the library): instances of prefabs kept and reused.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    /// <summary>
    /// A named group of prefab pools on its own GameObject. Spawn takes an idle instance of the prefab
    /// (or makes one) and sends it OnSpawned(PrefabPool); Despawn sends OnDespawned(PrefabPool), turns it
    /// off and puts it back under the pool.
    /// </summary>
    public class SpawnPool : MonoBehaviour
    {
        readonly List<PrefabPool> _prefabPools = new List<PrefabPool>();
        bool _dontDestroyOnLoad;

        public string poolName = string.Empty;

        public bool dontDestroyOnLoad
        {
            get { return _dontDestroyOnLoad; }
            set
            {
                _dontDestroyOnLoad = value;
                if (value) DontDestroyOnLoad(gameObject);
            }
        }

        /// <summary>True once the pool is being torn down; its instances are then not handed back.</summary>
        public bool IsDestroying { get; internal set; }

        public PrefabPool GetPrefabPool(Transform prefab)
        {
            return _prefabPools.Find(p => p.prefab == prefab);
        }

        public void CreatePrefabPool(PrefabPool prefabPool)
        {
            if (GetPrefabPool(prefabPool.prefab) != null) return;
            prefabPool.spawnPool = this;
            _prefabPools.Add(prefabPool);
            prefabPool.Preload();
        }

        public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot, Transform parent)
        {
            PrefabPool pp = GetPrefabPool(prefab);
            if (pp == null)
            {
                pp = new PrefabPool(prefab);
                CreatePrefabPool(pp);
            }
            Transform inst = pp.Take();
            inst.parent = parent != null ? parent : transform;
            inst.position = pos;
            inst.rotation = rot;
            inst.gameObject.SetActive(true);
            inst.gameObject.SendMessage("OnSpawned", pp, SendMessageOptions.DontRequireReceiver);
            return inst;
        }

        public bool IsSpawned(Transform instance)
        {
            return instance != null && Owner(instance) != null;
        }

        public void Despawn(Transform instance)
        {
            PrefabPool pp;
            DespawnEx(instance, true, out pp);
        }

        public void Despawn(Transform instance, float seconds)
        {
            StartCoroutine(DespawnAfter(instance, seconds));
        }

        IEnumerator DespawnAfter(Transform instance, float seconds)
        {
            yield return new WaitForSeconds(seconds);
            if (instance != null && IsSpawned(instance)) Despawn(instance);
        }

        /// <summary>Despawns the instance and the spawned instances under it; returns how many went back.</summary>
        public int DespawnEx(Transform instance)
        {
            PrefabPool pp;
            return DespawnEx(instance, true, out pp);
        }

        /// <summary>As DespawnEx, for a caller that tells the instance itself: it gets no OnDespawned message.</summary>
        public int DespawnEx(Transform instance, out PrefabPool prefabPool)
        {
            return DespawnEx(instance, false, out prefabPool);
        }

        int DespawnEx(Transform instance, bool notify, out PrefabPool prefabPool)
        {
            prefabPool = instance != null ? Owner(instance) : null;
            if (prefabPool == null) return 0;
            int count = 0;
            foreach (PrefabPool pp in _prefabPools)
                foreach (Transform t in pp.Spawned.ToArray())
                    if (t != instance && t != null && t.IsChildOf(instance))
                        count += pp.Put(t, true);
            return count + prefabPool.Put(instance, notify);
        }

        public void DespawnAll()
        {
            foreach (PrefabPool pp in _prefabPools) pp.PutAll();
        }

        public void DespawnAllInstance(Transform prefab)
        {
            PrefabPool pp = GetPrefabPool(prefab);
            if (pp != null) pp.PutAll();
        }

        public void DespawnAllInstance(string prefabName)
        {
            foreach (PrefabPool pp in _prefabPools)
                if (pp.prefab != null && pp.prefab.name == prefabName) pp.PutAll();
        }

        PrefabPool Owner(Transform instance)
        {
            foreach (PrefabPool pp in _prefabPools) if (pp.Spawned.Contains(instance)) return pp;
            return null;
        }

        void OnDestroy()
        {
            IsDestroying = true;
            PoolManager pm = Singleton<PoolManager>._instance;
            if (pm != null) pm.Pools.Remove(this);
        }
    }

    /// <summary>The instances of one prefab in a SpawnPool: those spawned and those idle.</summary>
    public class PrefabPool
    {
        readonly List<Transform> _spawned = new List<Transform>();
        readonly List<Transform> _despawned = new List<Transform>();

        public Transform prefab;
        public SpawnPool spawnPool;
        /// <summary>Instances made (turned off) when the pool is created.</summary>
        public int preloadAmount = 1;

        public PrefabPool(Transform prefab) { this.prefab = prefab; }

        /// <summary>Setting it on a pool in use makes instances until it holds that many.</summary>
        public int PreloadAmount
        {
            get { return preloadAmount; }
            set
            {
                preloadAmount = value;
                Preload();
            }
        }

        public int SpawnedCount { get { return _spawned.Count; } }
        public int totalCount { get { return _spawned.Count + _despawned.Count; } }
        internal List<Transform> Spawned { get { return _spawned; } }

        internal void Preload()
        {
            if (spawnPool == null) return;
            while (totalCount < preloadAmount)
            {
                Transform inst = Make();
                inst.gameObject.SetActive(false);
                _despawned.Add(inst);
            }
        }

        internal Transform Take()
        {
            _despawned.RemoveAll(t => t == null);
            Transform inst;
            if (_despawned.Count > 0)
            {
                inst = _despawned[0];
                _despawned.RemoveAt(0);
            }
            else
            {
                inst = Make();
            }
            _spawned.Add(inst);
            return inst;
        }

        Transform Make()
        {
            GameObject go = InstanceHandler.InstantiatePrefab(prefab.gameObject, Vector3.zero, Quaternion.identity);
            go.name += (totalCount + 1).ToString("000");
            Transform inst = go.transform;
            inst.parent = spawnPool.transform;
            return inst;
        }

        internal int Put(Transform inst, bool notify)
        {
            if (!_spawned.Remove(inst)) return 0;
            _despawned.Add(inst);
            if (notify) inst.gameObject.SendMessage("OnDespawned", this, SendMessageOptions.DontRequireReceiver);
            inst.gameObject.SetActive(false);
            // Moved back under the pool once the frame's updates are done (a parent may be going away).
            PoolManager pm = Singleton<PoolManager>.Instance;
            if (pm != null && inst.parent != spawnPool.transform) pm.DelayReparent(inst, spawnPool.transform);
            return 1;
        }

        internal void PutAll()
        {
            foreach (Transform t in _spawned.ToArray()) if (t != null) Put(t, true); else _spawned.Remove(t);
        }
    }

    /// <summary>The SpawnPools by name.</summary>
    public class SpawnPoolsDict
    {
        readonly Dictionary<string, SpawnPool> _pools = new Dictionary<string, SpawnPool>();

        /// <summary>Makes a SpawnPool on a new GameObject and adds it to PoolManager's Pools.</summary>
        public static SpawnPool Create(string poolName)
        {
            GameObject go = new GameObject(poolName + "Pool");
            SpawnPool pool = go.AddComponent<SpawnPool>();
            pool.poolName = poolName;
            Singleton<PoolManager>.Instance.Pools._pools[poolName] = pool;
            return pool;
        }

        public bool TryGetValue(string poolName, out SpawnPool pool) { return _pools.TryGetValue(poolName, out pool); }

        public bool Remove(SpawnPool pool)
        {
            if (pool == null || !_pools.TryGetValue(pool.poolName, out SpawnPool p) || p != pool) return false;
            pool.IsDestroying = true;
            return _pools.Remove(pool.poolName);
        }

        /// <summary>Removes the pool and destroys its GameObject with every instance under it.</summary>
        public void Destroy(string poolName)
        {
            SpawnPool pool;
            if (!_pools.TryGetValue(poolName, out pool)) return;
            _pools.Remove(poolName);
            pool.IsDestroying = true;
            Object.Destroy(pool.gameObject);
        }
    }
}
