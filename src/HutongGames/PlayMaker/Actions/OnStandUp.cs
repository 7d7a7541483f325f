using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// On stand up action.
    /// </summary>
    [ActionCategory("AI")]
    [Tooltip("On stand up")]
    public class OnStandUp : FsmStateAction
    {
        /// <summary>
        /// Where to send the event.
        /// </summary>
        [Tooltip("Where to send the event.")]
        public FsmEventTarget eventTarget;

        /// <summary>
        /// on stand up.
        /// </summary>
        [Tooltip("on stand up. NOTE: Events must be marked Global to send between FSMs.")]
        public FsmEvent onStandUp;

        /// <summary>
        /// Is stand up.
        /// </summary>
        [ActionSection("Results")]
        [UIHint(UIHint.Variable)]
        [Tooltip("Is stand up.")]
        public FsmBool isStandUp;

        /// <summary>
        /// Cached after the first successful lookup. While it is missing, the lookup is retried on
        /// each entry.
        /// </summary>
        private ActorBasicState _basic;

        /// <summary>
        /// True while the state that holds this action is active.
        /// </summary>
        private bool _entered;

        /// <summary>
        /// Reset fsm custom variables.
        /// </summary>
        public override void Reset()
        {
            eventTarget = null;
            onStandUp = null;
            isStandUp = null;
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
                    if (Global.DEBUG)
                    {
                        LogWarning("Actor fight state not found!");
                    }
                    Finish();
                    return;
                }
                // Subscribed once for each action instance, on the first successful lookup.
                _basic.OnStandUpEvent += OnStandUp1;
            }
            // Cleared on each entry, so true means a stand-up has happened since the state was
            // entered. The action never finishes on its own.
            if (!isStandUp.IsNone)
            {
                isStandUp.Value = false;
            }
            _entered = true;
        }

        /// <summary>
        /// Raises the exit event.
        /// </summary>
        public override void OnExit()
        {
            _entered = false;
        }

        /// <summary>
        /// on stand up event.
        /// </summary>
        void OnStandUp1()
        {
            // The handler sets isStandUp and sends onStandUp only while the state is active.
            if (!_entered)
            {
                return;
            }
            if (!isStandUp.IsNone)
            {
                isStandUp.Value = true;
            }
            // Sent to eventTarget after the variable is set, so the receiver sees true.
            Fsm.Event(eventTarget, onStandUp);
        }
    }
}
