using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// On hurt action.
    /// </summary>
    [ActionCategory("AI")]
    [Tooltip("On hurt action")]
    public class OnHurtAction : FsmStateAction
    {
        /// <summary>
        /// is floating.
        /// </summary>
        [RequiredField]
        [UIHint(UIHint.Variable)]
        [Tooltip("is floating.")]
        public FsmBool isFloating;

        /// <summary>
        /// on hurt event.
        /// </summary>
        [RequiredField]
        [Tooltip("on hurt event. NOTE: Events must be marked Global to send between FSMs.")]
        public FsmEvent onHurtEvent;

        /// <summary>
        /// Cached after the first successful lookup. While it is missing, the lookup is retried on
        /// each entry.
        /// </summary>
        private ActorAttackState _attackState;

        /// <summary>
        /// Reset fsm custom variables.
        /// </summary>
        public override void Reset()
        {
            isFloating = null;
            onHurtEvent = null;
        }

        /// <summary>
        /// Raises the enter event.
        /// </summary>
        public override void OnEnter()
        {
            if (_attackState == null)
            {
                _attackState = Owner.GetComponent<ActorAttackState>();
                if (_attackState == null)
                {
                    // This warning is logged whether or not Global.DEBUG is set.
                    LogWarning("Actor attack state not found!");
                    Finish();
                    return;
                }
            }
            // Subscribed while this state is active and removed again in OnExit, so the handler
            // only reacts to hurt events raised while the state is active.
            _attackState.OnHurtEvent += OnHurt;
        }

        /// <summary>
        /// Raises the exit event.
        /// </summary>
        public override void OnExit()
        {
            if (_attackState != null)
            {
                _attackState.OnHurtEvent -= OnHurt;
            }
        }
        
        /// <summary>
        /// Raises the hurt event.
        /// </summary>
        private void OnHurt()
        {
            // When the Actor reported by the attack state has super armor, nothing is written and
            // no event is sent.
            ActorBasicState attacker = _attackState.Actor;
            if (!attacker.IsSuperArmor)
            {
                // Written before the event, so the receiving state can read isFloating from the
                // current AttackBlock.
                isFloating.Value = _attackState.AttackBlock.isFloatingHit;
                if (onHurtEvent != null)
                {
                    Fsm.Event(onHurtEvent);
                }
            }
        }
    }
}
