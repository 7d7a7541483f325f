/*
 * Writes the actor's world x position, and optionally its facing as 1 or -1, then finishes.
 * ActorBasicState is looked up once and cached for later entries.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions {
    [ActionCategory("AI")]
    [Tooltip("Get actor position.")]
    public class GetActorPostion : FsmStateAction {

        [ActionSection("Results")]
        [RequiredField]
        [UIHint(UIHint.Variable)]
        [Tooltip("Actor position.")]
        public FsmFloat actorPos;

        [UIHint(UIHint.Variable)]
        public FsmFloat actorFacing;

        ActorBasicState _actor;

        public override void Reset() {
            this.actorPos = null;
            this.actorFacing = null;
        }

        // Code that runs on entering the state.
        public override void OnEnter() {
            if (this._actor == null) {
                this._actor = this.Owner.GetComponent<ActorBasicState>();
                if (this._actor == null) {
                    if (Global.DEBUG) this.LogWarning("ActorBasicState not found!");
                    this.Finish();
                    return;
                }
            }
            // Only the x coordinate is reported. The y and z coordinates are dropped.
            this.actorPos.Value = this._actor.CachedTransform.position.x;
            if (!this.actorFacing.IsNone) {
                var orienter = this._actor.Orienter;
                if (orienter != null) {
                    // Facing right gives 1 and facing left gives -1. With no Orienter the actor
                    // counts as facing right.
                    this.actorFacing.Value = orienter.IsFacingRight ? 1 : -1;
                } else {
                    this.actorFacing.Value = 1;
                }
            }

            this.Finish();
        }
    }
}
