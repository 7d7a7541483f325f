using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// Is actor in passive state.
    /// </summary>
    [ActionCategory("AI")]
    [Tooltip("Is actor in passive state.")]
    public class IsActorInPassiveState : FsmStateAction
    {
        /// <summary>
        /// Repeat every frame while the state is active.
        /// </summary>
        [Tooltip("Repeat every frame while the state is active.")]
        public bool everyFrame; 

        /// <summary>
        /// Set to true if meet condition.
        /// </summary>
        [ActionSection("Results")]
        [UIHint(UIHint.Variable)]
        [Tooltip("Set to true if meet condition.")]
        public FsmBool storeResult;

        /// <summary>
        /// Cached after the first successful lookup. While it is missing, the lookup is retried on
        /// each entry.
        /// </summary>
        private ActorAIState _aiState;

        /// <summary>
        /// Reset fsm custom variables.
        /// </summary>
        public override void Reset()
        {
            everyFrame = false;
            storeResult = null;
        }

        /// <summary>
        /// Raises the enter event.
        /// </summary>
        public override void OnEnter()
        {
            if (_aiState == null)
            {
                _aiState = Owner.GetComponent<ActorAIState>();
                if (_aiState == null)
                {
                    if (Global.DEBUG)
                    {
                        LogWarning("ActorAIState not found!");
                    }
                    Finish();
                    return;
                }
            }

            storeResult.Value = _aiState.IsInPassiveState();

            // With everyFrame set, the result is read again in OnUpdate until the state exits.
            // Otherwise it is read once and the action finishes.
            if (!everyFrame)
            {
                Finish();
            }
        }
        
        /// <summary>
        /// Raises the update event.
        /// </summary>
        public override void OnUpdate()
        {
            // OnUpdate runs only when everyFrame has kept the action unfinished. In that case
            // _aiState is always set, because a failed lookup finishes the action.
            storeResult.Value = _aiState.IsInPassiveState();
        }
    }
}
