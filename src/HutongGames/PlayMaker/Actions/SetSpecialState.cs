/*
 * Pauses or resumes the owner's ActorSpecialState through SetPause when isPaused is bound, then
 * finishes. An unbound isPaused leaves the state unchanged, and a missing component is logged only
 * when Global.DEBUG is set.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions {
    [ActionCategory("AI")]
    [Tooltip("Actor Special state")]
    public class SetSpecialState : FsmStateAction {
        [Tooltip("Is paused")]
        public FsmBool isPaused;

        ActorSpecialState _specialState;

        public override void Reset() {
            isPaused = null;
        }

        public override void OnEnter() {
            if (_specialState == null) {
                _specialState = Owner.GetComponent<ActorSpecialState>();
                if (_specialState == null) {
                    if (Global.DEBUG)
                        LogWarning("ActorSpecialState not found!");
                    Finish();
                    return;
                }
            }

            if (!isPaused.IsNone) {
                _specialState.SetPause(isPaused.Value);
            }

            Finish();
        }
    }
}
