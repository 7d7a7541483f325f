/*
 * Reads two abilities of the owner's ActorBasicState into FSM variables once on entry, then
 * finishes. The component is looked up on the first entry and cached; if it is missing, a warning
 * is logged in debug builds and the action finishes without writing either result. The values are
 * a snapshot and are not refreshed while the state stays active.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// Get stamina state.
    /// </summary>
    [ActionCategory("AI")]
    [Tooltip("Get stamina state.")]
    public class GetStaminaState : FsmStateAction
    {
        /// <summary>
        /// Is stamina recovering
        /// </summary>
        [ActionSection("Results")]
        [Tooltip("Is stamina recovering")]
        [UIHint(UIHint.Variable)]
        public FsmBool isDefenceInvalid;

        /// <summary>
        /// Can dash
        /// </summary>
        [Tooltip("Can dash")]
        [UIHint(UIHint.Variable)]
        public FsmBool canDash;

        /// <summary>
        /// Cached after the first successful lookup, so later entries skip GetComponent.
        /// </summary>
        private ActorBasicState _actorBasicState;

        /// <summary>
        /// Reset fsm custom variables.
        /// </summary>
        public override void Reset()
        {
            isDefenceInvalid = null;
            canDash = null;
        }

        /// <summary>
        /// Raises the enter event.
        /// </summary>
        public override void OnEnter()
        {
            if (_actorBasicState == null)
            {
                _actorBasicState = Owner.GetComponent<ActorBasicState>();
                if (_actorBasicState == null)
                {
                    if (Global.DEBUG)
                    {
                        LogWarning("Actor not found!");
                    }
                    Finish();
                    return;
                }
            }

            // Results left as None in the editor are skipped, so either output can be left unused.
            if (!isDefenceInvalid.IsNone)
            {
                // Stored inverted: true means the actor cannot defend at this moment.
                isDefenceInvalid.Value = !_actorBasicState.CanDefend;
            }

            if (!canDash.IsNone)
            {
                // Written the same way as above, only when a variable is bound.
                canDash.Value = _actorBasicState.CanDash(true);
            }
            Finish();
        }
    }
}
