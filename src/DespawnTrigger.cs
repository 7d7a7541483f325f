/*
 * Raises DisableEvent whenever this object is disabled, so other code can react to it being
 * despawned or deactivated.
 */
using UnityEngine;

/// <summary>
/// Despawn callback trigger.
/// </summary>
public class DespawnTrigger : MonoBehaviour
{
    public event Callback DisableEvent;

    private void OnDisable()
    {
        if (DisableEvent != null)
        {
            DisableEvent();
        }
    }
}
