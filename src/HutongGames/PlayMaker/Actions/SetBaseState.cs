/*
 * Reports curState to the owner's ActorBasicState, or to an ActorBasicStateLite when that is
 * absent, then finishes. With neither component present, the action does nothing.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions {
    [ActionCategory("AI")]
    [Tooltip("Set base state")]
    public class SetBaseState : FsmStateAction {
        public ActorBaseState curState;

        private ActorBasicState _basic;
        private ActorBasicStateLite _basicLite;

        public override void Reset() {
            curState = ActorBaseState.Idle;
        }

        public override void OnEnter() {
            // A failed lookup leaves _basic null, so the search is repeated on every entry before
            // the Lite fallback is tried.
            if (_basic == null) {
                _basic = Owner.GetComponent<ActorBasicState>();
            }

            if (_basic != null) {
                _basic.OnBaseStateChanged(curState);
            } else {
                if (_basicLite == null) {
                    _basicLite = Owner.GetComponent<ActorBasicStateLite>();
                }
                if (_basicLite != null) {
                    _basicLite.OnBaseStateChanged(curState);
                }
            }

            Finish();
        }
    }
}
