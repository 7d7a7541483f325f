/*
 * Reports whether the owner's actor is floating tired. OnEnter caches ActorBasicState and writes
 * the flag, then finishes unless everyFrame is set. With everyFrame, OnUpdate refreshes the flag
 * each frame.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions {
    [ActionCategory("AI")]
    [Tooltip("Get actor floating state.")]
    public class GetFloatingState : FsmStateAction {

        [Tooltip("Repeat every frame while the state is active.")]
        public bool everyFrame;

        [ActionSection("Results")]
        [UIHint(UIHint.Variable)]
        [Tooltip("Is floating tired")]
        public FsmBool isFloatingTired;

        ActorBasicState _actor;

        public override void Reset() {
            this.isFloatingTired = null;
            // Reset turns off per-frame updates, so a fresh action reads the value once.
            this.everyFrame = false;
        }

        // Code that runs on entering the state.
        public override void OnEnter() {
            if (this._actor == null) {
                this._actor = this.Owner.GetComponent<ActorBasicState>();
                if (this._actor == null) {
                    if (Global.DEBUG) this.LogWarning("Actor not found!");
                    this.Finish();
                    return;
                }
            }

            // Writing is skipped when the variable is not assigned, so the action then only
            // finishes.
            if (!this.isFloatingTired.IsNone) {
                this.isFloatingTired.Value = this._actor.IsFloatingTired;
            }
            if (!this.everyFrame) {
                this.Finish();
            }
        }

        private void DoCheckState() {
            // Performs the same read as OnEnter, repeated each frame while the action stays
            // running.
            if (!this.isFloatingTired.IsNone) {
                this.isFloatingTired.Value = this._actor.IsFloatingTired;
            }
        }

        public override void OnUpdate() {
            this.DoCheckState();
        }
    }
}
