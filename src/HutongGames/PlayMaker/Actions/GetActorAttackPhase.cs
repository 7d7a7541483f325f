/*
 * Reads which of four attack animator states is playing on a given layer and writes its number, 1
 * to 4, into attackPhase. It caches the owner's Animator on first entry and finishes at once
 * whether or not the Animator is found.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions {
    [ActionCategory("AI")]
    [Tooltip("")]
    public class GetActorAttackPhase : FsmStateAction {
        [RequiredField]
        [Tooltip("The layer's index")]
        public FsmInt layerIndex;

        [ActionSection("Results")]
        public FsmInt attackPhase;

        Animator _animator;

        public override void Reset() {
            this.layerIndex = null;
            this.attackPhase = null;
        }

        // Code that runs on entering the state.
        public override void OnEnter() {
            if (this._animator == null) {
                this._animator = this.Owner.GetComponent<Animator>();
                if (this._animator == null) {
                    this.Finish();
                    return;
                }
            }

            // The state names are hashed again on each entry and compared against the layer's
            // current nameHash.
            var attackHash = Animator.StringToHash("Attack.attack1");
            var attack2Hash = Animator.StringToHash("Attack.attack2");
            var attack3Hash = Animator.StringToHash("Attack.attack3");
            var attack4Hash = Animator.StringToHash("Attack.attack4");

            // Phase 1 is also the result when the layer is in none of the four attack states.
            var phase = 1;
            var stateInfo = _animator.GetCurrentAnimatorStateInfo(this.layerIndex.Value);
            var nameHash = stateInfo.nameHash;
            if (nameHash == attackHash) {
                phase = 1;
            } else if (nameHash == attack2Hash) {
                phase = 2;
            } else if (nameHash == attack3Hash) {
                phase = 3;
            } else if (nameHash == attack4Hash) {
                phase = 4;
            }

            this.attackPhase.Value = phase;
            this.Finish();
        }
    }
}
