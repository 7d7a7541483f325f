using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// Is target in positive state.
    /// </summary>
    [ActionCategory("AI")]
    [Tooltip("Is target in positive state.")]
    public class IsTargetInPositiveState : FsmStateAction
    {
        /// <summary>
        /// target positive state.
        /// </summary>
        public ActorAIState.PositiveState positiveState;
        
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
            // positiveState and isTargetSelf are not reset, so they keep their serialized values.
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

            // positiveState and isTargetSelf are passed through unchanged. One read per entry.
            storeResult.Value = _aiState.IsTargetInPositiveState(positiveState, isTargetSelf);

            Finish();
        }
    }
}
