using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// On actor dead action.
    /// </summary>
    [ActionCategory("AI")]
    [Tooltip("On actor dead")]
    public class OnDeadAction : FsmStateAction
    {
        /// <summary>
        /// Where to send the event.
        /// </summary>
        [Tooltip("Where to send the event.")]
        public FsmEventTarget eventTarget;

        /// <summary>
        /// on actor dead.
        /// </summary>
        [Tooltip("on actor dead. NOTE: Events must be marked Global to send between FSMs.")]
        public FsmEvent onDead;

        private ActorBasicState _basic;
        /// <summary>
        /// Gate for the death handler. The subscription remains after exit, so callbacks while the
        /// state is inactive are ignored.
        /// </summary>
        private bool _isEntered = false;

        /// <summary>
        /// Reset fsm custom variables.
        /// </summary>
        public override void Reset()
        {
            eventTarget = null;
            onDead = null;
        }

        /// <summary>
        /// Raises the enter event.
        /// </summary>
        public override void OnEnter()
        {
            if (_basic == null)
            {
                _basic = Owner.GetComponent<ActorBasicState>();
                if (_basic == null)
                {
                    // This warning is logged whether or not Global.DEBUG is set.
                    LogWarning("Actor fight state not found!");
                    Finish();
                    return;
                }
                // Subscribed once for each action instance, on the first successful lookup.
                _basic.OnDeadEvent += OnDead;
            }
            // The action never finishes on its own. It waits for the death event while the state
            // is active.
            _isEntered = true;
        }

        /// <summary>
        /// Raises the exit event.
        /// </summary>
        public override void OnExit()
        {
            _isEntered = false;
        }

        /// <summary>
        /// handle actor dead.
        /// </summary>
        /// <param name="actor">Actor.</param>
        private void OnDead(ActorBasicState actor)
        {
            if (!_isEntered)
            {
                return;
            }
            // Sent to eventTarget, with the same event for every death notification.
            Fsm.Event(eventTarget, onDead);
        }
    }
}
