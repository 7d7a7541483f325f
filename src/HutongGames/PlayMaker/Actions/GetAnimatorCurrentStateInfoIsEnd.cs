/*
 * Detects when the current animator state on a layer has played past a given fraction and then
 * sends isEndEvent. OnEnter caches the target's Animator, hashes the optional state name and
 * checks once. Without everyFrame it finishes after that single check, even if the state has not
 * ended. With everyFrame, OnUpdate keeps checking until the end is reached.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions {
    [ActionCategory("Animator")]
    [Tooltip("Check the current State name on a specified layer, this is more than the layer name, it holds the current state as well.")]
    public class GetAnimatorCurrentStateInfoIsEnd : FsmStateAction {
        [RequiredField]
        [CheckForComponent(typeof (Animator))]
        [Tooltip("The target. An Animator component and a PlayMakerAnimatorProxy component are required")]
        public FsmOwnerDefault gameObject;

        [RequiredField]
        [Tooltip("The layer's index")]
        public FsmInt layerIndex;

        [Tooltip("The name to check the layer against.")]
        public FsmString name;
        /// <summary>
        /// A hash of 0 means no name was given, and then any state on the layer is accepted.
        /// </summary>
        int nameHash;

        /// <summary>
        /// A plain float compared with normalizedTime. Reset sets it to 0.95, so the end is reached
        /// past 95 percent of one play.
        /// </summary>
        [Tooltip("The state percent.")]
        public float percent;

        public bool everyFrame;

        [ActionSection("Results")]
        public FsmEvent isEndEvent;

        [UIHint(UIHint.Variable)]
        [Tooltip("Is finished")]
        public FsmBool isFinished;

        Animator _animator;

        public override void Reset() {
            this.gameObject = null;
            this.layerIndex = null;
            this.name = null;
            this.percent = 0.95f;
            this.isFinished = null;
            this.isEndEvent = null;
            this.everyFrame = false;
        }

        // Code that runs on entering the state.
        public override void OnEnter() {
            if (!this.isFinished.IsNone) {
                // Cleared on each entry, so a true value always comes from this entry.
                this.isFinished.Value = false;
            }
            if (this._animator == null) {
                var go = this.Fsm.GetOwnerDefaultTarget(this.gameObject);
                if (go == null) {
                    this.Finish();
                    return;
                }
                this._animator = go.GetComponent<Animator>();
                if (this._animator == null) {
                    this.Finish();
                    return;
                }
            }
            if (this.name.IsNone) {
                this.nameHash = 0;
            } else {
                this.nameHash = Animator.StringToHash(this.name.Value);
            }
            this.IsEnd();
            if (!this.everyFrame) {
                Finish();
            }
        }

        public override void OnUpdate() {
            this.IsEnd();
        }

        private void IsEnd() {
            var stateInfo = _animator.GetCurrentAnimatorStateInfo(this.layerIndex.Value);
            if (this.nameHash == 0 || stateInfo.nameHash == this.nameHash) {
                // Strictly greater: with percent 0.95, a normalizedTime of 0.97 counts as ended
                // and 0.95 does not.
                if(stateInfo.normalizedTime > percent) {
                    if (!this.isFinished.IsNone) {
                        this.isFinished.Value = true;
                    }
                    this.Fsm.Event(this.isEndEvent);
                    // Finishes here even with everyFrame, so the event is sent at most once per
                    // entry.
                    this.Finish();
                }
            }
        }
    }
}
