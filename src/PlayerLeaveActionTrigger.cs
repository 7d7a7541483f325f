/*
 * Fires LeaveActionEvent on main player state changes whose previous state shares a bit with
 * leaveState; for Run, the current move direction must also match. It subscribes to the player's
 * base-state event in OnEnable, repeats this at level start and unsubscribes in OnDisable.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerLeaveActionTrigger : MonoBehaviour
{
    public ActorBaseState leaveState;

    public MoveDirection moveDirection;

    public List<EventDelegate> LeaveActionEvent;
    
    void Awake()
    {
        Singleton<LevelManager>.Instance.LevelStartEvent += OnLevelStart;
    }

    private void OnLevelStart()
    {
        // Runs even while disabled, so only subscribe when the component is enabled.
        if (enabled)
        {
            OnEnable();
        }
    }

    void OnDestroy()
    {
        LevelManager mgr = Singleton<LevelManager>.Instance;
        if (mgr != null)
        {
            mgr.LevelStartEvent -= OnLevelStart;
        }
    }

    public void Enable()
    {
        enabled = true;
    }

    public void Disable()
    {
        enabled = false;
    }

    private void OnEnable()
    {
        ActorBasicState player = Singleton<LevelManager>.Instance.MainPlayer;
        if (player == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("No main player in level!");
            }

            return;
        }

        // Removing before adding keeps exactly one subscription even when OnEnable runs both from
        // Unity and from OnLevelStart.
        player.OnBaseStateChangedEvent -= OnStateChanged;
        player.OnBaseStateChangedEvent += OnStateChanged;
    }

    private void OnDisable()
    {
        ActorBasicState player = Singleton<LevelManager>.Instance.MainPlayer;
        if (player != null)
        {
            player.OnBaseStateChangedEvent -= OnStateChanged;
        }
    }

    private void OnStateChanged(ActorBaseState newState)
    {
        ActorBasicState player = Singleton<LevelManager>.Instance.MainPlayer;
        // PreState is tested as a bit mask: with leaveState Run and a previous state of Run the
        // AND is nonzero and the trigger continues, whatever newState is.
        if (((player.PreState & leaveState) == 0))
        {
            return;
        }

        if (leaveState == ActorBaseState.Run)
        {
            if (moveDirection != player.Controller.CurMoveDirection)
            {
                return;
            }
        }

        EventDelegate.Execute(LeaveActionEvent);
    }
}
