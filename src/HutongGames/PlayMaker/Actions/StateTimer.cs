/*
 * Sets isTimeOut to true and finishes once more than time seconds have passed since the state
 * started. It measures on state time or, with realTime, on real time since startup.
 */
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions {
    [ActionCategory(ActionCategory.StateMachine)]
    [Tooltip("Simple state timer.")]
    public class StateTimer : FsmStateAction {
        public FsmFloat time;
        private float startTime;
        public bool realTime;

        [RequiredField]
        [UIHint(UIHint.Variable)]
        public FsmBool isTimeOut;

        public override void Reset() {
            time = null;
            isTimeOut = null;
        }

        public override void OnEnter() {
            // An unbound time finishes immediately and leaves isTimeOut as it was.
            if (time.IsNone) {
                Finish();
                return;
            }
            isTimeOut.Value = false;
            startTime = realTime ? State.RealStartTime : State.StateTime;
        }

        public override void OnUpdate() {
            float time = realTime ? FsmTime.RealtimeSinceStartup : State.StateTime;
            // The comparison is strictly greater, so with time 2 isTimeOut turns true at 2.01
            // seconds, not at exactly 2.
            if (time - startTime > this.time.Value) {
                isTimeOut.Value = true;
                Finish();
            }
        }
    }
}
