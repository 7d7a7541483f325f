/*
 * Waits until a Bool variable equals isTrue, then sends successEvent to eventTarget once and
 * finishes. Without everyFrame, only the value on entry is tested.
 */
using System;
using UnityEngine;
namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Logic)]
	[Tooltip("Sends Events based on the value of a Boolean Variable.")]
	public class BoolTestEx : FsmStateAction
	{
		public override void Reset()
		{
			this.boolVariable = null;
			this.eventTarget = null;
			this.successEvent = null;
			this.isTrue = true;
			this.everyFrame = false;
		}

		public override void OnEnter()
		{
			// A match on entry sends and finishes even when everyFrame is set, so OnUpdate runs
			// only while there is no match yet.
			if (this.boolVariable.Value == this.isTrue)
			{
				base.Fsm.Event(this.eventTarget, this.successEvent);
				base.Finish();
			}
			else if (!this.everyFrame)
			{
				base.Finish();
			}
		}

		public override void OnUpdate()
		{
			if (this.boolVariable.Value == this.isTrue)
			{
				base.Fsm.Event(this.eventTarget, this.successEvent);
				base.Finish();
			}
		}

		[UIHint(UIHint.Variable)]
		[Tooltip("The Bool variable to test.")]
		public FsmBool boolVariable;

		[Tooltip("Where to send the event.")]
		public FsmEventTarget eventTarget;

		[Tooltip("Event to send if the Bool variable is True.")]
		public FsmEvent successEvent;

		/// <summary>
		/// The value boolVariable must equal to count as success; Reset sets it to true.
		/// </summary>
		public bool isTrue;

		[Tooltip("Repeat every frame while the state is active.")]
		public bool everyFrame;
	}
}
