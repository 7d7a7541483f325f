/*
 * Sends isTrueEvent or isFalseEvent to eventTarget on each frame where a Bool variable differs
 * from the last value seen, and sets storeResult true only on that frame. The comparison is seeded
 * from boolInitial rather than from the variable, so a variable that already differs from it fires
 * on the first update.
 */
using UnityEngine;
namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Logic)]
	[Tooltip("Tests if the value of a Bool Variable has changed. Use this to send an event on change, or store a bool that can be used in other operations.")]
	public class BoolChangedEx : FsmStateAction
	{
		public override void Reset()
		{
			this.eventTarget = null;
			this.boolInitial = false;
			this.boolVariable = null;
			this.isTrueEvent = null;
			this.isFalseEvent = null;
			this.storeResult = null;
		}

		public override void OnEnter()
		{
			// With no variable bound, the action finishes at once and OnUpdate never runs.
			if (this.boolVariable.IsNone)
			{
				base.Finish();
				return;
			}
			this.previousValue = this.boolInitial.Value;
		}

		public override void OnUpdate()
		{
			this.storeResult.Value = false;
			if (this.boolVariable.Value != this.previousValue)
			{
				this.storeResult.Value = true;
				// Updating the baseline makes each flip fire once, and later frames with the same
				// value stay quiet.
				this.previousValue = this.boolVariable.Value;
				FsmEvent fsmEvent = (!this.boolVariable.Value) ? this.isFalseEvent : this.isTrueEvent;
				base.Fsm.Event(this.eventTarget, fsmEvent);
			}
		}

		[Tooltip("Where to send the event.")]
		public FsmEventTarget eventTarget;

		[Tooltip("Initial bool value.")]
		public FsmBool boolInitial;

		[RequiredField]
		[UIHint(UIHint.Variable)]
		[Tooltip("The Bool variable to watch for changes.")]
		public FsmBool boolVariable;

		[Tooltip("Event to send if the variable change to true.")]
		public FsmEvent isTrueEvent;

		[Tooltip("Event to send if the variable change to false.")]
		public FsmEvent isFalseEvent;

		[UIHint(UIHint.Variable)]
		[Tooltip("Set to True if changed.")]
		public FsmBool storeResult;

		private bool previousValue;
	}
}
