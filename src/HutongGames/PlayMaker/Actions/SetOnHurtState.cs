/*
 * Passes curState and the isStandUp flag to the owner's ActorBasicState through UpdateOnHurtState
 * and finishes. The component is cached after the first lookup, and a missing one just ends the
 * action.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions {
    [ActionCategory("AI")]
    [Tooltip("Set on hurt state")]
    public class SetOnHurtState : FsmStateAction {
        public ActorOnHurtState curState;
        public bool isStandUp;

        ActorBasicState _actorBasicState;

        public override void Reset() {
            curState = ActorOnHurtState.Stand;
            isStandUp = false;
        }

        public override void OnEnter() {
            if (_actorBasicState == null) {
                _actorBasicState = Owner.GetComponent<ActorBasicState>();
                if (_actorBasicState == null) {
                    if (Global.DEBUG)
                        LogWarning("Actor fight state not found!");
                    Finish();
                    return;
                }
            }

            _actorBasicState.UpdateOnHurtState(curState, isStandUp);

            Finish();
        }
    }
}
