/*
 * Copies the x coordinate of the AI's target position, and optionally the target's facing, into
 * FSM variables once on entry, then finishes. ActorAIState is looked up on the first entry and
 * cached; if it is missing, a warning is logged in debug builds and nothing is written.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// Get target position.
    /// </summary>
    [ActionCategory("AI")]
    [Tooltip("Get target position.")]
    public class GetTargetPostion : FsmStateAction
    {
        /// <summary>
        /// Actor position.
        /// </summary>
        [ActionSection("Results")]
        [RequiredField]
        [UIHint(UIHint.Variable)]
        [Tooltip("Actor position.")]
        public FsmFloat actorPos;

        /// <summary>
        /// The actor facing.
        /// </summary>
        [UIHint(UIHint.Variable)]
        public FsmFloat actorFacing;

        /// <summary>
        /// Cached after the first successful lookup and reused on later entries.
        /// </summary>
        private ActorAIState _aiState;

        /// <summary>
        /// Reset fsm custom variables.
        /// </summary>
        public override void Reset()
        {
            actorPos = null;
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

            // Only x is kept; y and z of the returned position are dropped. actorPos is required,
            // so it is written without an IsNone check.
            actorPos.Value = _aiState.GetTargetPosition().x;

            // actorFacing is optional and skipped when left as None; the call passes false.
            if (!actorFacing.IsNone)
            {
                actorFacing.Value = _aiState.GetTargetFacing(false);
            }

            Finish();
        }
    }
}
