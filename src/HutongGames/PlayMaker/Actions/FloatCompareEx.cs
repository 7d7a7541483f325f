/*
 * Compares two floats in one of three modes and latches the result into a bool variable. OnEnter
 * clears the result and compares once, then finishes unless everyFrame is set. With everyFrame,
 * OnUpdate keeps comparing. A pass sets the bool true, and only the next OnEnter sets it back to
 * false.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions {
    [ActionCategory(ActionCategory.Logic)]
    [Tooltip("Sends Events based on the comparison of 2 Floats.")]
    public class FloatCompareEx : FsmStateAction {
        public enum CompareMode {
            equal, less, greater
        };

        [RequiredField]
        [Tooltip("The first float variable.")]
        public FsmFloat float1;

        [RequiredField]
        [Tooltip("The second float variable.")]
        public FsmFloat float2;

        [RequiredField]
        [Tooltip("Tolerance for the Equal test (almost equal).")]
        public FsmFloat tolerance;
        /// <summary>
        /// Chooses which test DoCompare runs. Reset defaults it to greater.
        /// </summary>
        public CompareMode compareMode;

        [Tooltip("Repeat every frame. Useful if the variables are changing and you're waiting for a particular result.")]
        public bool everyFrame;

        [RequiredField]
        [UIHint(UIHint.Variable)]
        [Tooltip("Set to True if changed.")]
        public FsmBool isSuccess;

        public override void Reset() {
            this.float1 = 0f;
            this.float2 = 0f;
            // Tolerance is used only by the equal mode. Zero makes it an exact match.
            this.tolerance = 0f;
            this.compareMode = CompareMode.greater;
            this.everyFrame = false;
            this.isSuccess = null;
        }

        private void DoCompare() {
            bool isSuccess = false;
            switch (compareMode) {
            case CompareMode.equal:
                // Inclusive tolerance: 1.0 against 1.05 with tolerance 0.1 gives a difference of
                // 0.05, which is at most 0.1, so the test passes.
                if (Mathf.Abs(float1.Value - float2.Value) <= tolerance.Value) {
                    isSuccess = true;
                }
                break;
            case CompareMode.greater:
                // Strict comparison, so equal values fail both greater and less.
                if (float1.Value > float2.Value) {
                    isSuccess = true;
                }
                break;
            case CompareMode.less:
                if (float1.Value < float2.Value) {
                    isSuccess = true;
                }
                break;
            }
            // A failing comparison writes nothing, so a true result from an earlier frame is kept.
            if (isSuccess) {
                this.isSuccess.Value = true;
            }
        }

        // Code that runs on entering the state.
        public override void OnEnter() {
            // The only place the result is reset, so each entry to the state starts from false.
            this.isSuccess.Value = false;

            this.DoCompare();
            if (!this.everyFrame) {
                this.Finish();
            }
        }

        public override void OnUpdate() {
            this.DoCompare();
        }
    }
}
