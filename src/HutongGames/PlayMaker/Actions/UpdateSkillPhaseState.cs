/*
 * PlayMaker action that decides when one phase of an owner's skill ends and whether the next phase
 * should follow. OnEnter resolves the skill and its phase config, resets the hit and hurt counters
 * fed by the attacker's events, and records the state time. OnUpdate then ends the phase early
 * once its condition holds after the minimum time, or otherwise when the phase's animator state
 * passes the percent threshold. Results go to isFinished and isEnterNextPhase, and the latter
 * stays false on the last phase.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Update skill phase state.
	/// </summary>
	[ActionCategory("AI")]
	[Tooltip("Update skill phase state.")]
	public class UpdateSkillPhaseState : FsmStateAction
	{
		/// <summary>
		/// Skill Id
		/// </summary>
		[UIHint(UIHint.Variable)]
		[Tooltip("Skill Id")]
		public FsmInt skillId;
		
		/// <summary>
		/// Skill phase index
		/// </summary>
		[Tooltip("Skill phase index")]
		public FsmInt skillPhase;
		
		/// <summary>
		/// The animator state percent
		/// </summary>
		[Tooltip("The animator state percent.")]
		public float percent;
		
		[ActionSection("Results")]
		
		[RequiredField]
		[UIHint(UIHint.Variable)]
		[Tooltip("Is finished")]
		public FsmBool isFinished;
		
		[RequiredField]
		[UIHint(UIHint.Variable)]
		[Tooltip("Is enter next phase")]
		public FsmBool isEnterNextPhase;
		
		// Internal states
		private bool _isEnter = false;
		/// <summary>
		/// Counts flesh hits made while the attacker is not in a sub hit; _subHitHitCount counts
		/// those made while IsSubHit is set.
		/// </summary>
		private int _hitCount;
		private int _subHitHitCount;
		private int _hurtCount;
		private float _startTime;
		private bool _isLastPhase;
		
		private bool IsHit
		{
			get
			{
				return _hitCount > 0 || _subHitHitCount > 0;
			}
		}
		
		private int _animatorStateNameHash;
		private SkillAnimationConfig.PhaseConfig _skillPhaseConfig;
		
		private ActorAttackState _attacker;
		private Animator _animator;
		
		public override void Reset()
		{
			skillId = null;
			skillPhase = null;
			isFinished = null;
			isEnterNextPhase = null;
			
			percent = 0.95f;
		}
		
		/// <summary>
		/// Handlers stay subscribed between entries, so _isEnter is what stops hits outside this
		/// state from counting; non-flesh hits never count.
		/// </summary>
		private void OnHit(BaseAttackState attack, HitType hitType)
		{
			if(!_isEnter)
			{
				return;
			}
			
			if(hitType != HitType.Flesh)
			{
				return;
			}
			
			if(!_attacker.IsSubHit)
			{
				_hitCount++;
			}
			else
			{
				_subHitHitCount++;
			}
		}
		
		private void OnHurt()
		{
			if(!_isEnter)
			{
				return;
			}
			
			_hurtCount++;
		}
		
		public override void OnEnter()
		{
			_isEnter = true;
			isFinished.Value = false;
			isEnterNextPhase.Value = false;
			
			// The owner's animator and attacker are looked up only on the first enter and then
			// cached.
			if(_attacker == null)
			{
				ActorBasicState basic = Owner.GetComponent<ActorBasicState>();
				if(basic == null)
				{
					LogWarning("ActorBasicState not found!");
					isFinished.Value = true;
					Finish();
					return;
				}
				
				_animator = basic.Animator;
				_attacker = basic.Attack;
				_attacker.OnHitEvent += OnHit;
				_attacker.OnHurtEvent += OnHurt;
			}
			
			if(skillId.IsNone || skillPhase.IsNone)
			{
				isFinished.Value = true;
				Finish();
				return;
			}
			
			SkillInstance skill = _attacker.GetSkill(skillId.Value);
			if(skill == null)
			{
				isFinished.Value = true;
				Finish();
				return;
			}
			
			_startTime = State.StateTime;
			_hitCount = 0;
			_subHitHitCount = 0;
			_hurtCount = 0;
			
			int index = skillPhase.Value;
			SkillAnimationConfig.AnimationConfig config = SkillAnimationConfig.Instance.GetConfig(skill.Id);
			_skillPhaseConfig = config.GetPhaseConfig(index);
			
			int count = config.SkillPhaseCount;
			// Example: with 3 phases, index 3 or higher is the last phase, while index 2 may still
			// enter the next one.
			_isLastPhase = (index >= count);
			
			string animatorState = SkillAnimationConfig.GetSkillAnimatorState(skill.AnimatorSlot, skillPhase.Value);
			_animatorStateNameHash = Animator.StringToHash(animatorState);
			
			// One immediate check lets a TimeOut phase with a zero minimum time finish on the
			// entering frame.
			OnUpdate();
		}
		
		public override void OnExit()
		{
			_isEnter = false;
		}

		public override void OnUpdate()
		{
			SkillPhaseFinishCondition condition = _skillPhaseConfig.condition;
			// conditionParm1 is the minimum state time that must pass before the phase condition
			// may end the phase.
			bool validTime = (State.StateTime - _startTime >= _skillPhaseConfig.conditionParm1);
			if(validTime)
			{
				bool timeFinish = false;
				if(condition == SkillPhaseFinishCondition.IsHit && IsHit)
				{
					timeFinish = true;
				}
				else if(condition == SkillPhaseFinishCondition.IsHitExcludeSubHit && _hitCount > 0)
				{
					timeFinish = true;
				}
				else if(condition == SkillPhaseFinishCondition.IsHurt && _hurtCount > 0)
				{
					timeFinish = true;
				}
				else if(condition == SkillPhaseFinishCondition.TimeOut)
				{
					timeFinish = true;
				}
				
				// Ends the phase early once the minimum time has passed and its condition holds;
				// OnUpdate then returns without checking the animation.
				if(timeFinish)
				{
					isEnterNextPhase.Value = !_isLastPhase;
					isFinished.Value = true;
					Finish();
					return;
				}
			}
			
			// TimeOut phases never consult the animator; they wait only for conditionParm1 to
			// elapse.
			if(condition == SkillPhaseFinishCondition.TimeOut)
			{
				return;
			}
			
			AnimatorStateInfo info = _animator.GetCurrentAnimatorStateInfo(0);
			// Only layer 0 is checked, and only while it plays this phase's state. Example: with
			// percent 0.95, a normalizedTime of 0.96 finishes the phase.
			if(info.nameHash == _animatorStateNameHash && info.normalizedTime > percent)
			{
				if(condition == SkillPhaseFinishCondition.None)
				{
					isEnterNextPhase.Value = !_isLastPhase;
				}
				else if(condition == SkillPhaseFinishCondition.IsHitAndAnimatorIsEnd)
				{
					isEnterNextPhase.Value = !_isLastPhase && IsHit;
				}
				else if(condition == SkillPhaseFinishCondition.IsHitExcludeSubHitAndAnimatorIsEnd)
				{
					isEnterNextPhase.Value = !_isLastPhase && _hitCount > 0;
				}
				else if(condition == SkillPhaseFinishCondition.IsHit || 
						condition == SkillPhaseFinishCondition.IsHurt || 
						condition == SkillPhaseFinishCondition.IsHitExcludeSubHit)
				{
					// Condition-driven phases that reach the animation end without their condition
					// being met finish without continuing to the next phase.
					isEnterNextPhase.Value = false;
				}
				
				isFinished.Value = true;
				Finish();
			}
		}
	}
}
