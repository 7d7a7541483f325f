/*
 * Fills an AttackBlock from FSM values, hands it to the owner's ActorAttackState through
 * SetAttackBlockManually, and then finishes. The same AttackBlock instance is reused and
 * overwritten on every entry.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions {
    [ActionCategory("AI")]
    [Tooltip("Set attack block manually")]
    public class SetAttackBlock : FsmStateAction {
        [Tooltip("Is floatingHit")]
        public FsmBool isFloatingHit;

        [Tooltip("Hit force")]
        public FsmFloat hitForce;

        [Tooltip("Floating hit force")]
        public FsmFloat floatingHitForce;

        [Tooltip("Hit direction")]
        public FsmFloat hitDirection;

        [Tooltip("Stiffness Time")]
        public FsmFloat stiffnessTime;

        private ActorAttackState _attacker;
        private AttackBlock _attack = new AttackBlock();

        public override void Reset() {
            isFloatingHit = null;
            hitForce = null;
            floatingHitForce = null;
            hitDirection = null;
            stiffnessTime = null;
        }

        public override void OnEnter() {
            if (_attacker == null) {
                // Cached after the first successful lookup, so later entries skip GetComponent.
                _attacker = Owner.GetComponent<ActorAttackState>();
                if (_attacker == null) {
                    LogWarning("Actor not found!");
                    Finish();
                    return;
                }
            }

            // isFloatingHit is read without a None check, but each float field falls back to 0
            // when unbound; for example, an unbound hitForce gives hitForce 0.
            _attack.isFloatingHit = isFloatingHit.Value;
            _attack.hitForce = hitForce.IsNone ? 0.0f : hitForce.Value;
            _attack.floatingHitForce = floatingHitForce.IsNone ? 0.0f : floatingHitForce.Value;
            _attack.hitDirection = hitDirection.IsNone ? 0.0f : hitDirection.Value;
            _attack.stiffnessTime = stiffnessTime.IsNone ? 0.0f : stiffnessTime.Value;

            _attacker.SetAttackBlockManually(_attack);

            Finish();
        }
    }
}
