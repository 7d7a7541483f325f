using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// Is actor in state.
    /// </summary>
    [ActionCategory("AI")]
    [Tooltip("Is actor in state.")]
    public class IsActorInState : FsmStateAction
    {
        /// <summary>
        /// target state.
        /// </summary>
        public ActorBaseState state;
        
        /// <summary>
        /// toggle target.
        /// </summary>
        public bool isTargetSelf = false;

        /// <summary>
        /// Set to true if meet condition.
        /// </summary>
        [ActionSection("Results")]
        [UIHint(UIHint.Variable)]
        [Tooltip("Set to true if meet condition.")]
        public FsmBool storeResult;

        /// <summary>
        /// Cached after the first successful lookup. While it is missing, the lookup is retried on
        /// each entry.
        /// </summary>
        private ActorAIState _aiState;

        /// <summary>
        /// Reset fsm custom variables.
        /// </summary>
        public override void Reset()
        {
            // Defaults: state Idle, isTargetSelf false.
            state = ActorBaseState.Idle;
            isTargetSelf = false;
            storeResult = null;
        }

        /// <summary>
        /// Raises the enter event.
        /// </summary>
        public override void OnEnter()
        {
            if (_aiState == null)
            {
                _aiState = Owner.GetComponent<ActorAIState>();
                if (_aiState == null)
                {
                    if (Global.DEBUG)
                    {
                        LogWarning("ActorAIState not found!");
                    }
                    Finish();
                    return;
                }
            }

            // Both state and isTargetSelf are passed through, and IsTargetInState decides which
            // actor is tested. One read per entry.
            storeResult.Value = _aiState.IsTargetInState(state, isTargetSelf);

            Finish();
        }
    }
}
