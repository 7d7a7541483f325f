/*
 * Sets the owner's facing through ActorOrienter from the sign of turnOrientation, then finishes.
 * The component is cached after the first lookup.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions {
    [ActionCategory("AI")]
    [Tooltip("Turn action")]
    public class TurnAction : ComponentAction<Rigidbody2D> {
        [Tooltip("Turn orientation")]
        public FsmFloat turnOrientation;

        private ActorOrienter _actorOrienter;

        public override void Reset() {
            turnOrientation = null;
        }

        public override void OnEnter() {
            if (_actorOrienter == null) {
                _actorOrienter = Owner.GetComponent<ActorOrienter>();
                if (_actorOrienter == null) {
                    if (Global.DEBUG)
                        LogWarning("Actor orienter not found!");
                    Finish();
                    return;
                }
            }

            // Zero keeps the current facing; a positive value such as 0.5 faces right, and a
            // negative value such as -2 faces left.
            if (turnOrientation.Value != 0) {
                _actorOrienter.IsFacingRight = turnOrientation.Value > 0.0f;
            }

            Finish();
        }
    }
}
