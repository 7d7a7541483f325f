/*
 * Fires PlayerActionEvent when the main player's controller reports the configured action; for
 * Run, the controller's current move direction must also match. It subscribes to the controller in
 * OnEnable, tries again at level start in case no main player existed yet, and unsubscribes in
 * OnDisable. Enable and Disable only toggle the component, which drives that cycle.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerActionTrigger : MonoBehaviour
{
    public PlayerActionType actionType;

    public MoveDirection moveDirection;

    private ActorController _playerController;

    public List<EventDelegate> PlayerActionEvent;
    
    void Awake()
    {
        Singleton<LevelManager>.Instance.LevelStartEvent += OnLevelStart;
    }

    private void OnLevelStart()
    {
        // Runs even while disabled, so only subscribe when the component is active and enabled.
        if (isActiveAndEnabled)
            OnEnable();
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
        // Already subscribed; returning here keeps a second call, such as from OnLevelStart, from
        // adding the handler twice.
        if (_playerController != null)
        {
            return;
        }

        ActorBasicState player = Singleton<LevelManager>.Instance.MainPlayer;
        if (player == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("No main player in level!");
            }

            return;
        }

        _playerController = player.Controller;
        if (_playerController != null)
        {
            _playerController.OnActionEvent += OnPlayerAction;
        }
    }

    private void OnDisable()
    {
        if (_playerController != null)
        {
            _playerController.OnActionEvent -= OnPlayerAction;
            // Clearing the controller lets the next OnEnable subscribe again.
            _playerController = null;
        }
    }

    private void OnPlayerAction(PlayerActionType type)
    {
        if (actionType != type || _playerController == null)
        {
            return;
        }

        if (type == PlayerActionType.Run)
        {
            // Other action types ignore moveDirection entirely.
            if (moveDirection != _playerController.CurMoveDirection)
            {
                return;
            }
        }

        EventDelegate.Execute(PlayerActionEvent);
    }
}
