/*
 * Tracks whether a pooled object is currently spawned and returns it to its SpawnPool. This
 * happens after a delay set at spawn time, on an explicit Despawn call, or when the object is
 * disabled while still counted as spawned. _isDespawned guards against returning it twice. When a
 * prefab pool reports no spawned instances left, its prefab name is queued for unloading.
 */
using UnityEngine;
using PathologicalGames;

/// <summary>
/// Auto Despawn comp.
/// </summary>
public class AutoDespawn : MonoBehaviour
{
    public bool autoDespawn = false;
    public float despawnDelay = 1.0f;

    private SpawnPool _spawnPool;
    /// <summary>
    /// Starts true, so an object that was never spawned through a pool is not despawned on disable.
    /// </summary>
    private bool _isDespawned = true;

    private void OnDisable()
    {
        if (!_isDespawned && _spawnPool != null && !_spawnPool.IsDestroying)
        {
            PrefabPool prefabPool = null;
            // DespawnEx hands back the prefab pool, so the unload check in OnDespawned can run
            // here.
            _spawnPool.DespawnEx(transform, out prefabPool);
            OnDespawned(prefabPool);
        }
    }

    public void OnSpawned(PrefabPool prefabPool)
    {
        _spawnPool = prefabPool.spawnPool;
        _isDespawned = false;
        if (autoDespawn)
        {
            // The delayed despawn is scheduled now and the flag is set at once, so a later Despawn
            // call or disable does nothing.
            _spawnPool.Despawn(transform, despawnDelay);
            _isDespawned = true;
        }
    }

    public void OnDespawned(PrefabPool prefabPool)
    {
        _isDespawned = true;
        if (prefabPool.SpawnedCount == 0)
        {
            Singleton<ActorResourceManager>.Instance.AddUnloadTask(prefabPool.prefab.name);
        }
    }

    public void Despawn()
    {
        if (_isDespawned)
        {
            return;
        }

        _isDespawned = true;

        if (_spawnPool != null)
        {
            if (!_spawnPool.IsDestroying)
            {
                _spawnPool.Despawn(transform);
            }
        }
        else
        {
            // Without a pool, the object is only deactivated.
            gameObject.SetActive(false);
        }
    }
}
