using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// Is target in negative state.
    /// </summary>
    [ActionCategory("AI")]
    [Tooltip("Is target in negative state.")]
    public class IsTargetInNegativeState : FsmStateAction
    {
        /// <summary>
        /// target negative state.
        /// </summary>
        public ActorAIState.NegativeState negativeState;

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
            // The default negative state is OnHurt.
            negativeState = ActorAIState.NegativeState.OnHurt;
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

            // Unlike the positive-state action, there is no isTargetSelf option here.
            // negativeState is passed through, and the result is read once per entry.
            storeResult.Value = _aiState.IsTargetInNegativeState(negativeState);

            Finish();
        }
    }
}
