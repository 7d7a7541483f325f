using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// Handle actor pause action.
    /// </summary>
    [ActionCategory("AI")]
    [Tooltip("Handle actor pause action")]
    public class HandleActorPauseAction : FsmStateAction
    { 
        /// <summary>
        /// Where to send the event.
        /// </summary>
        [Tooltip("Where to send the event.")]
        public FsmEventTarget eventTarget;

        /// <summary>
        /// On Actor pause.
        /// </summary>
        [Tooltip("On Actor pause. NOTE: Events must be marked Global to send between FSMs.")]
        public FsmEvent onActorPause;

        /// <summary>
        /// On Scene pause.
        /// </summary>
        [Tooltip("On Scene pause. NOTE: Events must be marked Global to send between FSMs.")]
        public FsmEvent onScenePause;

        /// <summary>
        /// Is actor pause.
        /// </summary>
        [RequiredField]
        [UIHint(UIHint.Variable)]
        [Tooltip("Is actor pause.")]
        public FsmBool isActorPause;

        /// <summary>
        /// Is scene pause.
        /// </summary>
        [RequiredField]
        [UIHint(UIHint.Variable)]
        [Tooltip("Is scene pause.")]
        public FsmBool isScenePause;

        private ActorSpecialState _specialState;

        /// <summary>
        /// Set on enter and cleared on exit. The subscriptions remain after the state exits, so the
        /// pause handlers use this flag to ignore callbacks while it is false.
        /// </summary>
        private bool _isEntered;

        /// <summary>
        /// Reset fsm custom variables.
        /// </summary>
        public override void Reset()
        {
            eventTarget = null;
            onActorPause = null;
            onScenePause = null;
            isActorPause = null;
            isScenePause = null;
        }

        /// <summary>
        /// On actor pause event.
        /// </summary>
        /// <param name="enable">If set to <c>true</c> enable.</param>
        private void OnActorPause(bool enable)
        {
            if (!_isEntered)
            {
                return;
            }
            // An event is sent only when the value changes. Repeated notifications with the same
            // flag are dropped.
            if (isActorPause.Value == enable)
            {
                return;
            }
            isActorPause.Value = enable;
            Fsm.Event(eventTarget, onActorPause);
        }

        /// <summary>
        /// On scene pause event.
        /// </summary>
        /// <param name="enable">If set to <c>true</c> enable.</param>
        private void OnScenePause(bool enable)
        {
            if (!_isEntered)
            {
                return;
            }
            if (isScenePause.Value == enable)
            {
                return;
            }
            isScenePause.Value = enable;
            Fsm.Event(eventTarget, onScenePause);
        }

        /// <summary>
        /// Raises the enter event.
        /// </summary>
        public override void OnEnter()
        {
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
                // Subscribed only once, on the first successful lookup.
                _specialState.OnActorPauseEvent += OnActorPause;
                _specialState.OnScenePauseEvent += OnScenePause;
            }
            // This must be set before the two calls below. Otherwise they would return early and
            // the variables would not be synced.
            _isEntered = true;

            // Syncs the variables with the current pause status on entry. An event is sent only
            // where the status differs from what the variable already held.
            LevelManager level = Singleton<LevelManager>.Instance;
            OnScenePause(level.IsScenePaused);
            // Actor pause is true when either the level pauses actors or this actor's own state is
            // paused. Scene pause is applied first, so when both change, its event goes out before
            // the actor pause event.
            OnActorPause(level.IsActorPaused || _specialState.IsPaused);
        }

        /// <summary>
        /// Raises the exit event.
        /// </summary>
        public override void OnExit()
        {
            _isEntered = false;
        }
    }
}
