/*
 * Copies the actor's assembly point and appearance type into FSM variables, then finishes. Each
 * value is written only when its variable is assigned. ActorBasicState is looked up once and
 * cached.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions {
    [ActionCategory("AI")]
    [Tooltip("EnterScene")]
    public class GetEnterSceneInfo : FsmStateAction {

        [UIHint(UIHint.FsmFloat)]
        [Tooltip("Actor assembly point")]
        public FsmFloat targetX;

        [UIHint(UIHint.FsmInt)]
        [Tooltip("Actor appearance type")]
        public FsmInt appearanceType;

        /// <summary>
        /// Typed ActorBasicState and filled from the owner on the first entry only.
        /// </summary>
        ActorBasicState _actorFightState;

        public override void Reset() {
            this.appearanceType = null;
            this.targetX = null;
        }

        // Code that runs on entering the state.
        public override void OnEnter() {

            if (this._actorFightState == null) {
                this._actorFightState = this.Owner.GetComponent<ActorBasicState>();
                if (this._actorFightState == null) {
                    // Finishes quietly without a warning when the component is missing, and both
                    // variables keep their old values.
                    this.Finish();
                    return;
                }
            }

            if (!this.targetX.IsNone) {
                this.targetX.Value = this._actorFightState.AssemblyPoint;
            }

            if (!this.appearanceType.IsNone) {
                // The appearance type is stored as its underlying integer value.
                this.appearanceType.Value = (int) this._actorFightState.AppearanceType;
            }

            this.Finish();
        }
    }
}
