using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// Get special state action.
    /// </summary>
    [ActionCategory("AI")]
    [Tooltip("Get special state action")]
    public class GetSpecialStateAction : FsmStateAction
    {
        /// <summary>
        /// is hold.
        /// </summary>
        [RequiredField]
        [UIHint(UIHint.Variable)]
        [Tooltip("is hold.")]
        public FsmBool isHold;

        /// <summary>
        /// is freezed.
        /// </summary>
        [RequiredField]
        [UIHint(UIHint.Variable)]
        [Tooltip("is freezed.")]
        public FsmBool isFreezed;

        /// <summary>
        /// is stunning.
        /// </summary>
        [RequiredField]
        [UIHint(UIHint.Variable)]
        [Tooltip("is stunning.")]
        public FsmBool isStunning;

        /// <summary>
        /// slow time.
        /// </summary>
        [RequiredField]
        [UIHint(UIHint.Variable)]
        [Tooltip("slow time.")]
        public FsmFloat slowTime;

        /// <summary>
        /// on hold event.
        /// </summary>
        [Tooltip("on hold event. NOTE: Events must be marked Global to send between FSMs.")]
        public FsmEvent onHoldEvent;

        /// <summary>
        /// on freezed event.
        /// </summary>
        [Tooltip("on freezed event. NOTE: Events must be marked Global to send between FSMs.")]
        public FsmEvent onFreezedEvent;

        /// <summary>
        /// on stuning event.
        /// </summary>
        [Tooltip("on stuning event. NOTE: Events must be marked Global to send between FSMs.")]
        public FsmEvent onStuningEvent;

        /// <summary>
        /// on slow time event.
        /// </summary>
        [Tooltip("on slow time event. NOTE: Events must be marked Global to send between FSMs.")]
        public FsmEvent onSlowTimeEvent;
        
        /// <summary>
        /// Repeat every frame while the state is active.
        /// </summary>
        [Tooltip("Repeat every frame while the state is active.")]
        public bool everyFrame;

        /// <summary>
        /// Looked up once and cached. The event handlers below are subscribed on each entry and
        /// removed again in OnExit.
        /// </summary>
        private ActorSpecialState _specialState;
 
        /// <summary>
        /// Reset fsm custom variables.
        /// </summary>
        public override void Reset()
        {
            // Only the four outputs are cleared. The event fields and everyFrame keep their
            // values.
            isHold = null;
            isFreezed = null;
            isStunning = null;
            slowTime = null;
        }
        
        /// <summary>
        /// Raises the enter event.
        /// </summary>
        public override void OnEnter()
        {
            // Null here means either the first entry or an earlier lookup that found nothing. In
            // the second case the lookup is tried again on every entry.
            if (_specialState == null)
            {
                _specialState = Owner.GetComponent<ActorSpecialState>();
                if (_specialState == null)
                {
                    if (Global.DEBUG)
                    {
                        LogWarning("Actor special state not found!");
                    }
                    Finish();
                    return;
                }
            }

            // The handlers are subscribed on each entry and removed in OnExit. Each one refreshes
            // its variable from the component, then sends its event if one is assigned.
            _specialState.OnTimeStopEvent += OnHold;
            _specialState.OnFreezeEvent += OnFreezed;
            _specialState.OnStunEvent += OnStuning;
            _specialState.OnSpeedChanged += OnSpeedChanged;

            // Initial values are read on every entry, so the variables match the component even
            // when no change event has fired in between.
            isHold.Value = _specialState.IsHold;
            isFreezed.Value = _specialState.IsFreezed;
            isStunning.Value = _specialState.IsStun;
            slowTime.Value = _specialState.Speed;
            
            // With everyFrame set, the action never finishes, so the state's FINISHED transition
            // does not fire. There is no OnUpdate, so values change only through the handlers.
            if (!everyFrame)
            {
                Finish();
            }            
        }

        /// <summary>
        /// Raises the exit event.
        /// </summary>
        public override void OnExit()
        {
            if (_specialState != null)
            {
                _specialState.OnTimeStopEvent -= OnHold;
                _specialState.OnFreezeEvent -= OnFreezed;
                _specialState.OnStunEvent -= OnStuning;
                _specialState.OnSpeedChanged -= OnSpeedChanged;
            }
        }

        /// <summary>
        /// On state hold.
        /// </summary>
        /// <param name="state">If set to <c>true</c> state.</param>
        private void OnHold(bool state)
        {
            // The value is read from the component, not from the argument.
            isHold.Value = _specialState.IsHold;
            if (onHoldEvent != null)
            {
                Fsm.Event(onHoldEvent);
            }
        }

        /// <summary>
        /// On state freezed.
        /// </summary>
        /// <param name="state">If set to <c>true</c> state.</param>
        private void OnFreezed(bool state)
        {
            isFreezed.Value = _specialState.IsFreezed;
            if (onFreezedEvent != null)
            {
                Fsm.Event(onFreezedEvent);
            }
        }

        /// <summary>
        /// On state stuning.
        /// </summary>
        /// <param name="state">If set to <c>true</c> state.</param>
        private void OnStuning(bool state)
        {
            isStunning.Value = _specialState.IsStun;
            if (onStuningEvent != null)
            {
                Fsm.Event(onStuningEvent);
            }
        }

        /// <summary>
        /// On speed changed.
        /// </summary>
        /// <param name="scale">Scale.</param>
        private void OnSpeedChanged(float scale)
        {
            // Speed is read from the component. The scale argument is not used.
            slowTime.Value = _specialState.Speed;
            if (onSlowTimeEvent != null)
            {
                Fsm.Event(onSlowTimeEvent);
            }
        }
    }
}
