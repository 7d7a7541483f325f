/*
 * Looks up the skill id in a given slot of the owner's ActorAttackState. It can also give that
 * skill's mana cost as a share of the actor's maximum mana. Both outputs are optional, and the
 * action finishes right after.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions {
    [ActionCategory("AI")]
    [Tooltip("Get skill id by slot.")]
    public class GetSkillIdBySlot : FsmStateAction {
        [RequiredField]
        [Tooltip("Slot")]
        public FsmInt slot;

        [ActionSection("Results")]
        [UIHint(UIHint.Variable)]
        [Tooltip("Skill id")]
        public FsmInt skillId;

        [UIHint(UIHint.Variable)]
        [Tooltip("Skill sp cost pct")]
        public FsmFloat mpCostPct;

        ActorAttackState _attacker;

        public override void Reset() {
            this.slot = null;
            this.skillId = null;
            this.mpCostPct = null;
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
            // The id is looked up even when skillId is not assigned, because the mana share
            // depends on it.
            var id = this._attacker.FindSkillIdBySlot(this.slot.Value);
            if (!this.skillId.IsNone) {
                this.skillId.Value = id;
            }

            if (!this.mpCostPct.IsNone) {
                var skill = this._attacker.FindSkill(id);
                if (skill != null) {
                    // Share of the actor's maximum mana taken by the skill's ManaCost.
                    this.mpCostPct.Value = skill.ManaCost / this._attacker.Actor.MaxMana;
                } else {
                    // An id that matches no skill gives a cost share of 0.
                    this.mpCostPct.Value = 0;
                }
            }

            this.Finish();
        }
    }
}
