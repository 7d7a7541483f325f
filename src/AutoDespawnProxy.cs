/*
 * Forwards Despawn and the pool spawn and despawn callbacks to an AutoDespawn held in a field,
 * which may sit on another object. Each call does nothing while that field is unassigned, so the
 * proxy is safe to leave unwired.
 */
using UnityEngine;
using PathologicalGames;

/// <summary>
/// Auto despawn proxy class.
/// </summary>
public class AutoDespawnProxy : MonoBehaviour
{
    public AutoDespawn despawn;

    public void Despawn()
    {
        if (despawn != null)
        {
            despawn.Despawn();
        }
    }

    private void OnSpawned(PrefabPool prefabPool)
    {
        if (despawn != null)
        {
            despawn.OnSpawned(prefabPool);
        }
    }

    private void OnDespawned(PrefabPool prefabPool)
    {
        if (despawn != null)
        {
            despawn.OnDespawned(prefabPool);
        }
    }
}
