// Stand-in of PlayMaker's own Animator actions (not the library): an FSM sets its object's Animator parameters (a Bool, an
// Int, a Trigger), as the game's saved FSMs do; the actions are named and have fields as PlayMaker's.
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    /// <summary>The Animator of gameObject (the owner unless given), once looked up.</summary>
    public abstract class AnimatorParameterAction : FsmStateAction
    {
        public FsmOwnerDefault gameObject;
        public bool everyFrame;
        Animator _animator;

        protected abstract void Apply(Animator animator);

        public override void OnEnter()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            _animator = go != null ? go.GetComponent<Animator>() : null;
            if (_animator != null) Apply(_animator);
            if (!everyFrame || _animator == null) Finish();
        }

        public override void OnUpdate() { Apply(_animator); }
    }

    public class SetAnimatorBool : AnimatorParameterAction
    {
        public FsmString parameter;
        public FsmBool Value;

        protected override void Apply(Animator animator) { animator.SetBool(parameter.Value, Value.Value); }
    }

    public class SetAnimatorInt : AnimatorParameterAction
    {
        public FsmString parameter;
        public FsmInt Value;

        protected override void Apply(Animator animator) { animator.SetInteger(parameter.Value, Value.Value); }
    }

    public class SetAnimatorTrigger : AnimatorParameterAction
    {
        public FsmString trigger;

        protected override void Apply(Animator animator) { animator.SetTrigger(trigger.Value); }
    }
}
