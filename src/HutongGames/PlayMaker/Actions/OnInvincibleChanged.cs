/*
 * Forwards changes of the owner's invincibility to the FSM: when ActorBasicState raises its
 * invincible event while the state is active, isInvincible is updated and onEnable or onDisable is
 * sent to eventTarget. The handler is subscribed once, on the first successful lookup, and kept
 * across entries; _isEntered gates it so changes outside the active state are ignored. On entry
 * the current value is copied so the variable is correct before any change arrives.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// On invincible changed.
    /// </summary>
    [ActionCategory("AI")]
    [Tooltip("On invincible changed")]
    public class OnInvincibleChanged : FsmStateAction
    {
        /// <summary>
        /// Where to send the event.
        /// </summary>
        [Tooltip("Where to send the event.")]
        public FsmEventTarget eventTarget;

        /// <summary>
        /// on invincible enable.
        /// </summary>
        [Tooltip("on invincible enable. NOTE: Events must be marked Global to send between FSMs.")]
        public FsmEvent onEnable;

        /// <summary>
        /// on invincible disable.
        /// </summary>
        [Tooltip("on invincible disable. NOTE: Events must be marked Global to send between FSMs.")]
        public FsmEvent onDisable;

        /// <summary>
        /// Is invincible.
        /// </summary>
        [ActionSection("Results")]
        [UIHint(UIHint.Variable)]
        [Tooltip("Is invincible.")]
        public FsmBool isInvincible;

        private ActorBasicState _actorFightState;
        /// <summary>
        /// Set at the end of OnEnter and cleared in OnExit; the handler checks it.
        /// </summary>
        private bool _isEntered = false;

        /// <summary>
        /// Reset fsm custom variables.
        /// </summary>
        public override void Reset()
        {
            eventTarget = null;
            onEnable = null;
            onDisable = null;
            isInvincible = null;
        }

        /// <summary>
        /// Raises the enter event.
        /// </summary>
        public override void OnEnter()
        {
            if (_actorFightState == null)
            {
                _actorFightState = Owner.GetComponent<ActorBasicState>();
                if (_actorFightState == null)
                {
                    if (Global.DEBUG)
                    {
                        LogWarning("Actor fight state not found!");
                    }
                    Finish();
                    return;
                }
                // Subscribed only inside the lookup branch, so repeated entries do not add
                // duplicate handlers.
                _actorFightState.OnInvincibleEvent += OnInvincibleChanged1;
            }
            if (!isInvincible.IsNone)
            {
                isInvincible.Value = _actorFightState.IsInvincible;
            }
            // Set after the initial copy, so events are handled only once entry has completed.
            _isEntered = true;
        }

        /// <summary>
        /// Raises the exit event.
        /// </summary>
        public override void OnExit()
        {
            _isEntered = false;
        }

        void OnInvincibleChanged1(bool enable)
        {
            if (!_isEntered)
            {
                return;
            }

            if (!isInvincible.IsNone)
            {
                isInvincible.Value = enable;
            }
            // Example: enable false sends onDisable; true sends onEnable.
            Fsm.Event(eventTarget, enable ? onEnable : onDisable);
        }
    }
}
