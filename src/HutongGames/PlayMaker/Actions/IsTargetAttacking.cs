using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// Is target attacking.
    /// </summary>
    [ActionCategory("AI")]
    [Tooltip("Is target attacking.")]
    public class IsTargetAttacking : FsmStateAction
    {

        /// <summary>
        /// Attack type.
        /// </summary>
        public AttackType attackType;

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
            // The default attack type is Any.
            attackType = AttackType.Any;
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
                    // This warning is logged whether or not Global.DEBUG is set.
                    LogWarning("ActorAIState not found!");
                    Finish();
                    return;
                }
            }
            // One check per entry. attackType is passed through unchanged.
            storeResult.Value = _aiState.IsTargetAttacking(attackType);
            Finish();
        }
    }
}
