/*
 * Writes the surplus percent that ActorAIState reports for one attribute type, for the target or
 * for the actor itself, then finishes. ActorAIState is cached on first lookup.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions {
    [ActionCategory("AI")]
    [Tooltip("Get actor attribute surplus percent.")]
    public class GetAttributeSurplusPct : FsmStateAction {

        /// <summary>
        /// Reset does not change this field or isTargetSelf, so values set in the editor are kept.
        /// </summary>
        public ActorAIState.ActorBaseAttribueType attributeType;

        public bool isTargetSelf;

        [ActionSection("Results")]
        [RequiredField]
        [UIHint(UIHint.Variable)]
        [Tooltip("surplus pct")]
        public FsmFloat surplusPct;

        ActorAIState _aiState;

        public override void Reset() {
            this.surplusPct = null;
        }

        // Code that runs on entering the state.
        public override void OnEnter() {
            if (this._aiState == null) {
                this._aiState = this.Owner.GetComponent<ActorAIState>();
                if (this._aiState == null) {
                    if (Global.DEBUG) this.LogWarning("ActorAIState not found!");
                    this.Finish();
                    return;
                }
            }

            // isTargetSelf is passed straight through and chooses whose attribute
            // GetTargetAttributeSurplusPct reads.
            this.surplusPct.Value = this._aiState.GetTargetAttributeSurplusPct(this.attributeType, this.isTargetSelf);
            this.Finish();
        }
    }
}
