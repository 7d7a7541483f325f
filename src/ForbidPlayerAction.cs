/*
 * Passes one of two PlayerActionType values, cast to int, to the player controller's
 * SetForbidenActions: Forbid sends forbiddenActions and Release sends releaseActions. If the level
 * has no player controller, either call does nothing except log a warning when logging is on.
 */
using UnityEngine;

/// <summary>
/// Block the player action
/// </summary>
public class ForbidPlayerAction : MonoBehaviour
{
    public PlayerActionType forbiddenActions;
    public PlayerActionType releaseActions;

    /// <summary>
    /// Forbid the forbiddenActions.
    /// </summary>
    public void Forbid()
    {
        var playerCtrl = Singleton<LevelManager>.Instance.PlayerController;
        if (playerCtrl == null)
        {
            if (Global.LOG)
            {
                Debug.LogWarning("Player controller not found.");
            }
            return;
        }
        playerCtrl.SetForbidenActions((int)forbiddenActions);
    }

    /// <summary>
    /// Apply the releaseActions.
    /// </summary>
    public void Release()
    {
        var playerCtrl = Singleton<LevelManager>.Instance.PlayerController;
        if (playerCtrl == null)
        {
            if (Global.LOG)
            {
                Debug.LogWarning("Player controller not found.");
            }
            return;
        }
        // Release uses the same setter as Forbid; only the value passed differs.
        playerCtrl.SetForbidenActions((int)releaseActions);
    }
}
