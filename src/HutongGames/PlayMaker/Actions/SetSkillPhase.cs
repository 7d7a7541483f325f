/*
 * Sends the phase value to the owner's ActorAttackState through UpdateSkillPhase, skipping the
 * call when phase is unbound, and finishes at once. A missing component logs a warning and ends
 * the action.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions {
    [ActionCategory("AI")]
    [Tooltip("Set skill phase")]
    public class SetSkillPhase : FsmStateAction {
        [Tooltip("Skill phase")]
        public FsmInt phase;

        private ActorAttackState _attack;

        public override void Reset() {
            phase = null;
        }

        public override void OnEnter() {
            if (_attack == null) {
                _attack = Owner.GetComponent<ActorAttackState>();
                if (_attack == null) {
                    LogWarning("Attack not found!");
                    Finish();
                    return;
                }
            }

            if (!phase.IsNone) {
                _attack.UpdateSkillPhase(phase.Value);
            }

            Finish();
        }
    }
}
