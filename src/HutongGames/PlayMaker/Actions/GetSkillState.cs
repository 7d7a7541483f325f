/*
 * Checks whether the owner can cast a given skill and reads that skill's animator slot. Both
 * results are written only when their variables are assigned, and nothing happens without a skill
 * id. ActorAttackState is cached on first lookup, and the action finishes at once.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions {
    [ActionCategory("AI")]
    [Tooltip("Get actor skill state.")]
    public class GetSkillState : FsmStateAction {

        [Tooltip("Skill Id")]
        [UIHint(UIHint.Variable)]
        public FsmInt skillId;

        [ActionSection("Results")]
        [Tooltip("Can cast skill")]
        [UIHint(UIHint.Variable)]
        public FsmBool canCastSkill;

        [Tooltip("Skill animation id")]
        [UIHint(UIHint.Variable)]
        public FsmInt skillAnimationId;

        ActorAttackState _attacker;

        /// <summary>
        /// Passed to CanCastSkill as its second argument. Reset does not change it, so it stays
        /// true unless set in the editor.
        /// </summary>
        public bool isSendFailEvent = true;

        public override void Reset() {
            this.skillId = null;
            this.canCastSkill = null;
            this.skillAnimationId = null;
        }

        // Code that runs on entering the state.
        public override void OnEnter() {
            if (this._attacker == null) {
                this._attacker = this.Owner.GetComponent<ActorAttackState>();
                if (this._attacker == null) {
                    if (Global.DEBUG) this.LogWarning("Actor not found!");
                    this.Finish();
                    return;
                }
            }

            if (!this.skillId.IsNone) {
                var skillId = this.skillId.Value;
                if (!this.canCastSkill.IsNone) {
                    // The check runs only when canCastSkill is assigned.
                    this.canCastSkill.Value = this._attacker.CanCastSkill(skillId, this.isSendFailEvent);
                }
                if (!this.skillAnimationId.IsNone) {
                    var skill = this._attacker.GetSkill(skillId);
                    // With no matching skill, skillAnimationId keeps its previous value.
                    if (skill != null) {
                        this.skillAnimationId.Value = skill.AnimatorSlot;
                    }
                }
            }

            this.Finish();
        }
    }
}
