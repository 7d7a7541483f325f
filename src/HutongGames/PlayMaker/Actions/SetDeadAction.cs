/*
 * Calls Dead on the owner's ActorBasicState and finishes. The component is looked up again on
 * every entry, and a missing one is logged only when Global.DEBUG is set.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions {
    [ActionCategory("AI")]
    [Tooltip("Actor dead action")]
    public class SetDeadAction : FsmStateAction {
        ActorBasicState _actor;

        public override void OnEnter() {
            _actor = Owner.GetComponent<ActorBasicState>();
            if (_actor == null) {
                if (Global.DEBUG)
                    LogWarning("Actor fight state not found!");
                Finish();
                return;
            }

            _actor.Dead();

            Finish();
        }
    }
}
