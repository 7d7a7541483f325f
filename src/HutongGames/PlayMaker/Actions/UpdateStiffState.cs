/*
 * PlayMaker action that writes to _isRecover whether the time spent in the current FSM state has
 * reached the owner's attack block stiffness time. It rechecks on entry and on every update.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// If actor is stiff
	/// </summary>
	[ActionCategory("AI")]
	[Tooltip("If actor is stiff")]
	public class UpdateStiffState : FsmStateAction
	{
		[RequiredField]
		[UIHint(UIHint.Variable)]
		[Tooltip("Is stiff")]
		public FsmBool _isRecover;
		
		private float startTime;
		
		private ActorAttackState _attackState;
		
		public override void Reset()
		{
			_isRecover = null;
		}
		
		public override void OnEnter()
		{	
			if(_attackState == null)
			{
				_attackState = Owner.GetComponent<ActorAttackState>();
				// If the component is missing, the action finishes and leaves _isRecover
				// unchanged.
				if(_attackState == null)
				{
					if(Global.DEBUG)
					{
						LogWarning("Actor fight state not found!");
					}
					
					Finish();
					return;
				}
			}
			
			startTime = State.StateTime;
			
			CheckIsStiff();
		}

		public override void OnUpdate()
		{
			CheckIsStiff();
		}
		
		private void CheckIsStiff()
		{
			_isRecover.Value = (State.StateTime - startTime) >= _attackState.AttackBlock.stiffnessTime;
		}
	}
}
