/*
 * Reports whether the owner's actor is dying. OnEnter caches ActorBasicState and writes the value,
 * then finishes unless everyFrame is set. With everyFrame, OnUpdate refreshes the value each
 * frame.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions {
    [ActionCategory("AI")]
    [Tooltip("Get actor dead state.")]
    public class GetDeadState : FsmStateAction {

        /// <summary>
        /// Reset does not change this flag, so it keeps its editor value.
        /// </summary>
        [Tooltip("Repeat every frame while the state is active.")]
        public bool everyFrame;

        [ActionSection("Results")]
        [UIHint(UIHint.Variable)]
        [Tooltip("Is dying")]
        public FsmBool isDying;

        ActorBasicState _actor;

        public override void Reset() {
            this.isDying = null;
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

            // Writing is skipped when no variable is assigned, so the action then only finishes.
            if (!this.isDying.IsNone) {
                this.isDying.Value = this._actor.IsDying;
            }
            if (!this.everyFrame) {
                this.Finish();
            }
        }

        private void DoCheckIsDying() {
            if (!this.isDying.IsNone) {
                this.isDying.Value = this._actor.IsDying;
            }
        }

        public override void OnUpdate() {
            // Runs only while everyFrame kept the action from finishing in OnEnter.
            this.DoCheckIsDying();
        }
    }
}
