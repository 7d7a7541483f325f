/*
 * Dashes a Rigidbody2D actor toward a target x position: entry turns the actor to face the target
 * and calls its Dash, and the first physics step adds one velocity impulse along dashDirection,
 * mirrored for facing. The action finishes with result true after dashDelay, or sooner once the
 * body nearly stops after minDashDelay.
 */
using HutongGames.PlayMaker.Actions;
using UnityEngine;
namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("AI")]
    [Tooltip("Simple dash action")]
    public class DashAction : ComponentAction<Rigidbody2D>
    {
        public override void Reset()
        {
            this.dashDirection = (FsmFloat)0f;
            this.dashForce = (FsmFloat)500f;
            this.dashDelay = (FsmFloat)0.5f;
            this.minDashDelay = (FsmFloat)0.15f;
            this.target = null;
            this.oldPos = null;
            this.result = null;
        }

        public override void OnEnter()
        {
            // Lookups run only while no ActorBasicState is cached, so later entries reuse the
            // owner's components.
            if (this._actorBasicState == null)
            {
                this._actorBasicState = base.Owner.GetComponent<ActorBasicState>();
                this.UpdateCache(base.Owner);
            }
            if (this._actorBasicState == null || this._actorBasicState.Orienter == null || this.rigidbody2d == null)
            {
                base.LogWarning("Actor components not bound properly!");
                base.Finish();
                return;
            }
            this.result.Value = false;
            this._isApplied = false;
            this.FixOrientation();
            MoveDirection moveDirection = (!this._actorBasicState.Orienter.IsFacingRight) ? MoveDirection.Left : MoveDirection.Right;
            this._actorBasicState.Dash(moveDirection);
        }

        private void FixOrientation()
        {
            // A nonzero oldPos overrides the current x as the starting point and is consumed by
            // resetting it to 0; a stored 0 counts as unset.
            float fromX = this.oldPos.Value;
            if (fromX != 0f)
            {
                this.oldPos.Value = 0f;
            }
            else
            {
                fromX = this._actorBasicState.CachedTransform.position.x;
            }
            float deltaX = this.target.Value - fromX;
            // A target exactly at fromX gives deltaX 0 and faces left.
            bool isFacingRight = deltaX > 0f;
            this._actorBasicState.Orienter.IsFacingRight = isFacingRight;
        }

        private void DoDash()
        {
            this._dashTime = 0f;
            // Converts degrees to radians; with dashDirection 0 the unit vector is (1, 0), and
            // facing left flips x to give (-1, 0).
            float radians = 0.017453292f * this.dashDirection.Value;
            float x = Mathf.Cos(radians);
            float y = Mathf.Sin(radians);
            Vector2 direction = new Vector2(x, y);
            direction.x *= ((!this._actorBasicState.Orienter.IsFacingRight) ? -1f : 1f);
            Vector2 force = direction * this.dashForce.Value;
            // The dash is applied as an impulse of force over mass for one step: dashForce 500 on
            // mass 1 with a step of 0.02 adds 10 units of speed.
            this.rigidbody2d.velocity += force / this.rigidbody2d.mass * TimeManager.RealFixedDeltaTime;
        }

        public override void OnFixedUpdate()
        {
            // A kinematic body is not moved, so the dash and its timer wait until the body is no
            // longer kinematic.
            if (this.rigidbody2d.isKinematic)
            {
                return;
            }
            if (!this._isApplied)
            {
                this.DoDash();
                this._isApplied = true;
            }
            this._dashTime += Time.deltaTime;
            // With the default values, the dash ends at 0.5 s, or after 0.15 s once squared speed
            // falls below EPSILON.
            if (this._dashTime > this.dashDelay.Value || (this.rigidbody2d.velocity.sqrMagnitude < EPSILON && this._dashTime > this.minDashDelay.Value))
            {
                this.result.Value = true;
                base.Finish();
            }
        }

        public override void OnExit()
        {
            if (this.rigidbody2d == null)
            {
                return;
            }
            this.rigidbody2d.velocity = Vector2.zero;
        }

        private const float EPSILON = 0.001f;

        public FsmFloat dashDirection;

        public FsmFloat dashForce;

        public FsmFloat dashDelay;

        public FsmFloat minDashDelay;

        private float _dashTime;

        [RequiredField]
        [UIHint(UIHint.Variable)]
        [Tooltip("Dash Target")]
        public FsmFloat target;

        [RequiredField]
        [UIHint(UIHint.Variable)]
        [Tooltip("Old pos")]
        public FsmFloat oldPos;

        [ActionSection("Results")]
        [RequiredField]
        [UIHint(UIHint.Variable)]
        [Tooltip("Is finished")]
        public FsmBool result;

        private ActorBasicState _actorBasicState;

        private bool _isApplied;
    }
}
