/*
 * Sends isTrue or isFalse to eventTarget depending on a Bool variable's current value. It sends
 * once on entry and, with everyFrame, again on every update.
 */
using System;
using UnityEngine;
namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Logic)]
	[Tooltip("Sends Events based on the value of a Boolean Variable.")]
	public class BoolTestV2 : FsmStateAction
	{
		public override void Reset()
		{
			this.boolVariable = null;
			this.eventTarget = null;
			this.isTrue = null;
			this.isFalse = null;
			this.everyFrame = false;
		}

		public override void OnEnter()
		{
			// This runs before the everyFrame check, so entering the state always sends one of the
			// two events.
			base.Fsm.Event(this.eventTarget, (!this.boolVariable.Value) ? this.isFalse : this.isTrue);
			if (!this.everyFrame)
			{
				base.Finish();
			}
		}

		public override void OnUpdate()
		{
			// There is no change detection here: while the state stays active, the same event
			// repeats each frame for as long as the value holds.
			base.Fsm.Event(this.eventTarget, (!this.boolVariable.Value) ? this.isFalse : this.isTrue);
		}

		[RequiredField]
		[UIHint(UIHint.Variable)]
		[Tooltip("The Bool variable to test.")]
		public FsmBool boolVariable;

		[Tooltip("Where to send the event.")]
		public FsmEventTarget eventTarget;

		[Tooltip("Event to send if the Bool variable is True.")]
		public FsmEvent isTrue;

		[Tooltip("Event to send if the Bool variable is False.")]
		public FsmEvent isFalse;

		[Tooltip("Repeat every frame while the state is active.")]
		public bool everyFrame;
	}
}
