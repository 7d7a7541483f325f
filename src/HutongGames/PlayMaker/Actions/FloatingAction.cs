/*
 * Puts an actor into a floating hit and then launches its Rigidbody2D once with the force of the
 * current attack. OnEnter caches the body and the ActorAttackState, and stops early if the actor
 * is floating tired. Otherwise it calls Floating and copies back the tired flag. The first
 * non-kinematic fixed step then sets the velocity and finishes the action.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions {
    [ActionCategory("AI")]
    [Tooltip("Floating action")]
    public class FloatingAction : ComponentAction<Rigidbody2D> {

        [Tooltip("Is floating tired.")]
        [UIHint(UIHint.Variable)]
        public FsmBool isFloatingTired;

        public FsmBool isFloatingHit;
        public FsmFloat hitForceFactor;
        public FsmBool isUpdateFloatingValue;

        ActorAttackState _attackState;

        public override void Reset() {
            this.isFloatingHit = true;
            this.isUpdateFloatingValue = true;
            this.hitForceFactor = 1f;
            this.isFloatingTired = null;
        }

        public override void Awake() {
            // Without this the FSM never calls OnFixedUpdate, and the launch would not happen.
            this.Fsm.HandleFixedUpdate = true;
        }

        public override void OnEnter() {
            if (this._attackState == null) {
                // Fills the rigidbody2d cache from the owner. It runs only while no attack state
                // is cached.
                UpdateCache(Owner);
                this._attackState = this.Owner.GetComponent<ActorAttackState>();
                if (this._attackState == null) {
                    this.LogWarning("Actor fight state not found!");
                    this.Finish();
                    return;
                }
            }

            var actor = this._attackState.Actor;
            if (actor.IsFloatingTired) {
                this.Finish();
                return;
            }

            if (this.isFloatingHit.Value) {
                var attack = this._attackState.AttackBlock;
                // When isUpdateFloatingValue is false, Floating is given 0 instead of the attack's
                // floatingHitValue.
                actor.Floating(this.isUpdateFloatingValue.Value ? attack.floatingHitValue : 0f);
                if (!this.isFloatingTired.IsNone) {
                    this.isFloatingTired.Value = actor.IsFloatingTired;
                }
            }
        }

        public override void OnFixedUpdate() {
            // A kinematic body is skipped without finishing, so the launch is tried again on the
            // next fixed step.
            if (this.rigidbody2d.isKinematic) {
                return;
            }
            // An unset factor counts as 1, so the attack force is used unchanged.
            var factor = this.hitForceFactor.IsNone ? 1f : this.hitForceFactor.Value;
            var attack = this._attackState.AttackBlock;
            var force = Vector2.zero;
            if (this.isFloatingHit.Value) {
                force = attack.floatingHitForce * factor * this._attackState.AttackDirection;
            } else {
                // A non-floating hit pushes only horizontally, away along the sign of
                // AttackDirection.x. An x of exactly 0 counts as right.
                force = attack.hitForce * factor * (this._attackState.AttackDirection.x >= 0 ? Vector2.right : -Vector2.right);
            }
            // Velocity is replaced, not added to: a force of 100 on a mass of 2 with a 0.02 step
            // gives a speed of 1.
            rigidbody2d.velocity = force / rigidbody2d.mass * TimeManager.RealFixedDeltaTime;
            this.Finish();
        }
    }
}
