// Stand-in of PlayMaker's own actions (not the library): the few of its Logic and Animator actions that the actors' saved FSMs
// use beside the game's actions (set and compare a variable, set an animator parameter).
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    /// <summary>Sets an int variable.</summary>
    public class SetIntValue : FsmStateAction
    {
        public FsmInt intVariable;
        public FsmInt intValue;
        public bool everyFrame;

        public override void Reset() { intVariable = null; intValue = null; everyFrame = false; }

        public override void OnEnter()
        {
            intVariable.Value = intValue.Value;
            if (!everyFrame) Finish();
        }

        public override void OnUpdate() { intVariable.Value = intValue.Value; }
    }

    /// <summary>Sends equal, lessThan or greaterThan as integer1 compares with integer2.</summary>
    public class IntCompare : FsmStateAction
    {
        public FsmInt integer1;
        public FsmInt integer2;
        public FsmEvent equal;
        public FsmEvent lessThan;
        public FsmEvent greaterThan;
        public bool everyFrame;

        public override void Reset() { integer1 = 0; integer2 = 0; equal = null; lessThan = null; greaterThan = null; everyFrame = false; }

        public override void OnEnter()
        {
            Compare();
            if (!everyFrame) Finish();
        }

        public override void OnUpdate() { Compare(); }

        void Compare()
        {
            if (integer1.Value == integer2.Value) Fsm.Event(equal);
            else if (integer1.Value < integer2.Value) Fsm.Event(lessThan);
            else Fsm.Event(greaterThan);
        }
    }

    /// <summary>The base of the Animator actions: the target's Animator, looked up on entering.</summary>
    public abstract class AnimatorParameterAction : FsmStateAction
    {
        public FsmOwnerDefault gameObject;
        public FsmString parameter;
        public bool everyFrame;

        protected Animator animator;
        protected int paramId;

        public override void Reset() { gameObject = null; parameter = null; everyFrame = false; }

        public override void OnEnter()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            animator = go != null ? go.GetComponent<Animator>() : null;
            if (animator == null)
            {
                Finish();
                return;
            }
            paramId = Animator.StringToHash(parameter.Value);
            Apply();
            if (!everyFrame) Finish();
        }

        public override void OnUpdate() { Apply(); }

        protected abstract void Apply();
    }

    /// <summary>Sets a Bool parameter of the Animator.</summary>
    public class SetAnimatorBool : AnimatorParameterAction
    {
        public FsmBool Value;

        protected override void Apply() { animator.SetBool(paramId, Value.Value); }
    }

    /// <summary>Sets an Int parameter of the Animator.</summary>
    public class SetAnimatorInt : AnimatorParameterAction
    {
        public FsmInt Value;

        protected override void Apply() { animator.SetInteger(paramId, Value.Value); }
    }

    /// <summary>Sets a Trigger parameter of the Animator (once).</summary>
    public class SetAnimatorTrigger : FsmStateAction
    {
        public FsmOwnerDefault gameObject;
        public FsmString trigger;

        public override void Reset() { gameObject = null; trigger = null; }

        public override void OnEnter()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            Animator animator = go != null ? go.GetComponent<Animator>() : null;
            if (animator != null) animator.SetTrigger(trigger.Value);
            Finish();
        }
    }
}
