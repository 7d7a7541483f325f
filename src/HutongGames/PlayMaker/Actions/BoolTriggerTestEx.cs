/*
 * Consumes a Bool variable as a one-shot trigger: whenever it reads true, it is reset to false and
 * isTrue is sent to eventTarget. This happens on entry and, with everyFrame, on each update.
 */
using System;
using UnityEngine;
namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.Logic)]
    [Tooltip("Sends Events based on the value of a Boolean Variable.")]
    public class BoolTriggerTestEx : FsmStateAction
    {
        public override void Reset()
        {
            this.eventTarget = null;
            this.boolVariable = null;
            this.isTrue = null;
            this.everyFrame = false;
        }

        public override void OnEnter()
        {
            if (this.boolVariable.Value)
            {
                // The reset happens before the event is sent, so anything that handles the event
                // and sets the flag again arms a fresh trigger for the next check.
                this.boolVariable.Value = false;
                base.Fsm.Event(this.eventTarget, this.isTrue);
            }
            // A hit on entry does not finish the action when everyFrame is set; it keeps watching.
            if (!this.everyFrame)
            {
                base.Finish();
            }
        }

        public override void OnUpdate()
        {
            if (this.boolVariable.Value)
            {
                this.boolVariable.Value = false;
                base.Fsm.Event(this.eventTarget, this.isTrue);
            }
        }

        [Tooltip("Where to send the event.")]
        public FsmEventTarget eventTarget;

        [RequiredField]
        [UIHint(UIHint.Variable)]
        [Tooltip("The Bool variable to test.")]
        public FsmBool boolVariable;

        [Tooltip("Event to send if the Bool variable is True.")]
        public FsmEvent isTrue;

        [Tooltip("Repeat every frame while the state is active.")]
        public bool everyFrame;
    }
}
