/*
 * Applies optional fight settings to the owner's actor through its ActorAttackState: defending,
 * invincibility with a duration, and casting or ending a skill. Each setting is applied only when
 * its variable is bound, so unbound ones leave the actor unchanged. The action finishes at once.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions {
    [ActionCategory("AI")]
    [Tooltip("Actor fight state")]
    public class SetFightState : FsmStateAction {
        [Tooltip("Is defending")]
        [UIHint(UIHint.Variable)]
        public FsmBool isDefending;

        [Tooltip("Is invincible")]
        [UIHint(UIHint.Variable)]
        public FsmBool isInvincible;

        [Tooltip("Invincible time")]
        [UIHint(UIHint.Variable)]
        public FsmFloat invincibleTime;

        [Tooltip("On Cast Skill")]
        [UIHint(UIHint.Variable)]
        public FsmInt skillId;

        ActorAttackState _attacker;

        public override void Reset() {
            isDefending = null;
            isInvincible = null;
            invincibleTime = null;
            skillId = null;
        }

        public override void OnEnter() {
            if (_attacker == null) {
                _attacker = Owner.GetComponent<ActorAttackState>();
                if (_attacker == null) {
                    if (Global.DEBUG)
                        LogWarning("Actor not found!");
                    Finish();
                    return;
                }
            }

            if (!isDefending.IsNone) {
                _attacker.Actor.Defend(isDefending.Value);
            }

            if (!isInvincible.IsNone) {
                // An unbound invincibleTime passes 0 as the duration.
                float time = invincibleTime.IsNone ? 0.0f : invincibleTime.Value;
                _attacker.Actor.SetInvincible(isInvincible.Value, time);
            }

            if (!skillId.IsNone) {
                // Zero ends the current skill; any other id, for example 3, casts that skill.
                if (skillId.Value != 0) {
                    _attacker.CastSkill(skillId.Value);
                } else {
                    _attacker.FinishSkill();
                }
            }

            Finish();
        }
    }
}
