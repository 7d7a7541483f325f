/*
 * Finds the owner's first direct child tagged JumpEnd, stores it in jumpEnd and finishes. The
 * search works like GetChildByTag but uses a fixed tag.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions {
    [ActionCategory("AI")]
    [Tooltip("Get Jump End")]
    public class GetJumpEnd : FsmStateAction {

        /// <summary>
        /// The tag the direct children are matched against.
        /// </summary>
        const string JUMP_END_TAG = "JumpEnd";

        [ActionSection("Results")]
        [RequiredField]
        [UIHint(UIHint.Variable)]
        [Tooltip("Jump End Node")]
        public FsmGameObject jumpEnd;

        public override void Reset() {
            this.jumpEnd = null;
        }

        // Code that runs on entering the state.
        public override void OnEnter() {
            var parent = this.Owner.transform;
            var foundChild = FindChildWithTag(JUMP_END_TAG, parent);

            // With no tagged child the variable keeps its previous value.
            if (foundChild != null) {
                this.jumpEnd.Value = foundChild.gameObject;
            }

            this.Finish();
        }

        /// <summary>
        /// Checks direct children only, in transform order, and stops at the first match.
        /// </summary>
        static Transform FindChildWithTag(string tag, Transform parent) {
            foreach (Transform child in parent) {
                if (child.gameObject.CompareTag(tag)) {
                    return child;
                }
            }
            return null;
        }
    }
}
