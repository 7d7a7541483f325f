/*
 * Finds the first direct child of the owner whose tag matches the given string, stores it in child
 * and finishes.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions {
    [ActionCategory("AI")]
    [Tooltip("Get child by tag")]
    public class GetChildByTag : FsmStateAction {

        [ActionSection("Results")]
        [RequiredField]
        [UIHint(UIHint.Variable)]
        [Tooltip("Child")]
        public FsmGameObject child;

        [RequiredField]
        [UIHint(UIHint.FsmString)]
        [Tooltip("Child tag.")]
        public FsmString tag;

        public override void Reset() {
            this.child = null;
            this.tag = null;
        }

        // Code that runs on entering the state.
        public override void OnEnter() {
            var parent = this.Owner.transform;
            var foundChild = FindChildWithTag(this.tag.Value, parent);

            // With no match the variable keeps whatever value it held before.
            if (foundChild != null) {
                this.child.Value = foundChild.gameObject;
            }

            this.Finish();
        }

        /// <summary>
        /// Searches only direct children, in transform order, and returns the first match. Deeper
        /// descendants are not checked.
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
