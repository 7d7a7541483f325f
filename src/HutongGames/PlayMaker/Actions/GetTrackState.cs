/*
 * Asks the owner's ActorAIState to refresh its tracking, then reports whether it has a target to
 * interact with, the target's x, and the signed and absolute horizontal distance from the owner to
 * that target. With no target, all three floats become float.MaxValue, so a later "distance below
 * N" check fails instead of reading stale numbers. It runs once per entry and finishes.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// Get track state action.
    /// </summary>
    [ActionCategory("AI")]
    [Tooltip("Get track state")]
    public class GetTrackState : FsmStateAction
    {
        /// <summary>
        /// Is track backward
        /// </summary>
        [Tooltip("Is track backward")]
        public FsmBool isTrackBackward;

        /// <summary>
        /// Is interacted
        /// </summary>
        [ActionSection("Results")]
        [RequiredField]
        [UIHint(UIHint.Variable)]
        [Tooltip("Is interacted")]
        public FsmBool isInteract;

        /// <summary>
        /// move target x
        /// </summary>
        [RequiredField]
        [UIHint(UIHint.Variable)]
        [Tooltip("move target x")]
        public FsmFloat targetX;

        /// <summary>
        /// distance to nearest enemy
        /// </summary>
        [RequiredField]
        [UIHint(UIHint.Variable)]
        [Tooltip("distance to nearest enemy")]
        public FsmFloat distance;

        /// <summary>
        /// absolute distance to nearest enemy
        /// </summary>
        [RequiredField]
        [UIHint(UIHint.Variable)]
        [Tooltip("absolute distance to nearest enemy")]
        public FsmFloat absDistance;

        /// <summary>
        /// Cached after the first successful lookup and reused on later entries.
        /// </summary>
        private ActorAIState _trackEnemy;

        /// <summary>
        /// Reset fsm custom variables.
        /// </summary>
        public override void Reset()
        {
            // Bool converts implicitly to FsmBool, giving a default of false, while the results
            // are reset to null.
            isTrackBackward = false;
            isInteract = null;
            targetX = null;
            distance = null;
            absDistance = null;
        }

        /// <summary>
        /// Raises the enter event.
        /// </summary>
        public override void OnEnter()
        {
            if (_trackEnemy == null)
            {
                _trackEnemy = Owner.GetComponent<ActorAIState>();
                if (_trackEnemy == null)
                {
                    if (Global.DEBUG)
                    {
                        Debug.LogWarning("Failed to get ActorAIState.");
                    }
                    Finish();
                    return;
                }
            }

            // Called first so that IsInteract and Target are read after the tracking update for
            // this entry.
            _trackEnemy.UpdateTrackState(isTrackBackward.Value);
            bool hasTarget = _trackEnemy.IsInteract;
            isInteract.Value = hasTarget;
            if (hasTarget)
            {
                Vector3 pos = _trackEnemy.Target.CachedTransform.position;
                targetX.Value = pos.x;
                // Signed: positive when the target lies at greater x than the owner. Example:
                // target x 3, owner x 5 gives distance -2 and absDistance 2.
                distance.Value = pos.x - _trackEnemy.CachedTransform.position.x;
                absDistance.Value = Mathf.Abs(distance.Value);
            }
            else
            {
                // float.MaxValue marks "no target" for position and both distances.
                targetX.Value = float.MaxValue;
                distance.Value = float.MaxValue;
                absDistance.Value = float.MaxValue;
            }
            Finish();
        }
    }
}
