using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// Is actor has buff.
    /// </summary>
    [ActionCategory("AI")]
    [Tooltip("Is actor has buff.")]
    public class IsActorHasBuff : FsmStateAction
    {
        /// <summary>
        /// The buff id.
        /// </summary>
        [RequiredField]
        [UIHint(UIHint.Variable)]
        [Tooltip("The buff id.")]
        public FsmInt buffId;

        /// <summary>
        /// Toggle target.
        /// </summary>
        public bool isTargetSelf = false;
        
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
            // isTargetSelf is not reset here. It keeps its field initializer of false on creation.
            buffId = null;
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

            // buffId and isTargetSelf are passed through as given. The check runs once and the
            // action finishes right after.
            storeResult.Value = _aiState.IsTargetHasBuff(buffId.Value, isTargetSelf);

            Finish();
        }
    }
}
