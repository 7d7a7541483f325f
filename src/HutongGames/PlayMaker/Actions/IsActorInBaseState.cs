using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// Get actor base state.   
    /// </summary>
    [ActionCategory("AI")]
    [Tooltip("Get actor base state.")]
    public class IsActorInBaseState : FsmStateAction
    {
        /// <summary>
        /// Set to true if meet condition.
        /// </summary>
        [ActionSection("Results")]
        [Tooltip("Is in state")]
        [UIHint(UIHint.Variable)]
        public FsmBool isInState;

        /// <summary>
        /// toggle pre state or not.
        /// </summary>
        public bool isCheckPreState = true;

        /// <summary>
        /// target state.
        /// </summary>
        public ActorBaseState targetState;

        private ActorBasicState _actorBasicState;

        /// <summary>
        /// Reset fsm custom variables.
        /// </summary>
        public override void Reset()
        {
            // By default the previous state is checked, not the current one.
            isCheckPreState = true;
            targetState = ActorBaseState.Idle;
            isInState = null;
        }

        /// <summary>
        /// Raises the enter event.
        /// </summary>
        public override void OnEnter()
        {
            if (_actorBasicState == null)
            {
                _actorBasicState = Owner.GetComponent<ActorBasicState>();
                if (_actorBasicState == null)
                {
                    if (Global.DEBUG)
                    {
                        LogWarning("Actor not found!");
                    }
                    Finish();
                    return;
                }
            }

            // isCheckPreState chooses between PreState and CurState. With the defaults, isInState
            // is true whenever PreState is Idle, whatever CurState is.
            ActorBaseState baseState = isCheckPreState ? _actorBasicState.PreState : _actorBasicState.CurState;
            // Requires an exact enum match.
            isInState.Value = (baseState == targetState);

            Finish();
        }
    }
}
