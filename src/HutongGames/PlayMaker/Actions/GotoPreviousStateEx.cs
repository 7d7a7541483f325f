/*
 * Returns the FSM to its previously active state, either at once on entry when delay is zero or
 * negative, or after delay seconds of real time have passed, checked each frame in OnUpdate. Real
 * time is used, so time scale does not stretch the wait. With no previous state, the action just
 * finishes.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// Goto previous state.
    /// </summary>
    [ActionCategory(ActionCategory.StateMachine)]
    [Tooltip("Return to the previously active state.")]
    public class GotoPreviousStateEx : FsmStateAction
    {
        /// <summary>
        /// delay.
        /// </summary>
        [RequiredField]
        public FsmFloat delay;

        /// <summary>
        /// Real-time stamp taken on entry; set only when delay is positive.
        /// </summary>
        float startTime;

        /// <summary>
        /// Reset fsm custom variables.
        /// </summary>
        public override void Reset() 
        {
            // Default wait of 0.1 seconds.
            delay = 0.1f;
        }

        /// <summary>
        /// Raises the enter event.
        /// </summary>
        public override void OnEnter()
        {
            // Zero or negative delay transitions immediately and finishes, so OnUpdate is not
            // reached.
            if (delay.Value <= 0)
            {
                if (Fsm.PreviousActiveState != null)
                {
                    Log("Goto Previous State: " + Fsm.PreviousActiveState.Name);
                    Fsm.GotoPreviousState();                    
                }
                Finish();
            }
            else
            {
                startTime = FsmTime.RealtimeSinceStartup;
            }
        }

        /// <summary>
        /// Raises the update event.
        /// </summary>
        public override void OnUpdate()
        {
            float elapsed = FsmTime.RealtimeSinceStartup - startTime;
            // delay is reread each frame, so changing it while waiting moves the deadline.
            // Example: delay 0.1, entered at 12.00: a frame at 12.05 waits, one at 12.11
            // transitions.
            if (elapsed >= delay.Value)
            {
                if (Fsm.PreviousActiveState != null)
                {
                    Log("Goto Previous State: " + Fsm.PreviousActiveState.Name);
                    Fsm.GotoPreviousState();
                }
                Finish();
            }
        }
    }

}
