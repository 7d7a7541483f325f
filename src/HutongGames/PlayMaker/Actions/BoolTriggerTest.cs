/*
 * Treats a Bool variable as a one-shot trigger. When it is true, the variable is cleared and
 * isTrue is sent to this FSM, on entry and, with everyFrame, on each update.
 */
using System;
using UnityEngine;
namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Logic)]
	[Tooltip("Sends Events based on the value of a Boolean Variable.")]
	public class BoolTriggerTest : FsmStateAction
	{
		public override void Reset()
		{
			this.boolVariable = null;
			this.isTrue = null;
			this.everyFrame = false;
		}

		public override void OnEnter()
		{
			if (this.boolVariable.Value)
			{
				// Clearing before sending consumes the trigger, so one set fires one event rather
				// than one event per frame.
				this.boolVariable.Value = false;
				base.Fsm.Event(this.isTrue);
			}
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
				base.Fsm.Event(this.isTrue);
			}
		}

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
