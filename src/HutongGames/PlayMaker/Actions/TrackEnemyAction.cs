/*
 * Keeps another FSM on the owner informed about the actor's enemy: whether it is interacting, a
 * target x, and the signed and absolute distance to it. On the first entry it subscribes to
 * ActorAIState's interact-state and AI-type events and finds the FSM named fsmName. Each interact
 * update while the state is active recomputes the four values and writes them into that FSM's
 * variables by name. The subscriptions remain after exit, with _isEntered gating the writes, and
 * an AI type change looks the target FSM up again.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions {
    [ActionCategory("AI")]
    [Tooltip("track enemy action")]
    public class TrackEnemyAction : FsmStateAction {
        [UIHint(UIHint.FsmName)]
        [Tooltip("Optional name of FSM on Game Object")]
        public FsmString fsmName;

        [RequiredField]
        [UIHint(UIHint.FsmBool)]
        [Tooltip("The name of the [is interacted] variable.")]
        public FsmString isInteractName;

        [RequiredField]
        [UIHint(UIHint.FsmFloat)]
        [Tooltip("The name of the [target x] variable.")]
        public FsmString targetXName;

        [RequiredField]
        [UIHint(UIHint.FsmFloat)]
        [Tooltip("The name of the [distance to nearest enemy] variable.")]
        public FsmString distanceName;

        [RequiredField]
        [UIHint(UIHint.FsmFloat)]
        [Tooltip("The name of the [absolute distance to nearest enemy] variable.")]
        public FsmString absDistanceName;

        private ActorAIState _trackEnemy;
        private bool _isEntered;
        private PlayMakerFSM _targetFsm;

        /// <summary>
        /// The last computed values, which are written out only when a target FSM was found.
        /// </summary>
        private bool _isInteract;
        private float _targetX;
        private float _distance;
        private float _absDistance;

        public override void Reset() {
            fsmName = string.Empty;
            isInteractName = string.Empty;
            targetXName = string.Empty;
            distanceName = string.Empty;
            absDistanceName = string.Empty;
        }

        public override void OnEnter() {
            if (_trackEnemy == null) {
                _trackEnemy = Owner.GetComponent<ActorAIState>();
                if (_trackEnemy == null) {
                    Finish();
                    return;
                }
                _trackEnemy.InteractStateUpdateEvent += OnInteractStateUpdate;
                _trackEnemy.AITypeChangedEvent += OnAITypeChanged;
                UpdateTargetFsm();
            } 

            _isEntered = true;
            // Seeds the target FSM on every entry instead of waiting for the next update event.
            OnInteractStateUpdate();
        }

        public override void OnExit() {
            _isEntered = false;
        }

        void OnAITypeChanged() {
            UpdateTargetFsm();
        }

        void UpdateTargetFsm() {
            _targetFsm = ActionHelpers.GetGameObjectFsm(Owner, fsmName.Value);
            if (_targetFsm == null && Global.DEBUG) {
                Debug.LogWarning("Could not find FSM: " + fsmName.Value);
            }
        }

        void OnInteractStateUpdate() {
            if (!_isEntered)
                return;

            bool isInteract = _trackEnemy.IsInteract;
            _isInteract = isInteract;
            if (isInteract) {
                Vector3 targetPos = _trackEnemy.Target.CachedTransform.position;
                _targetX = targetPos.x;
                // Signed distance from self to target: a target at x 5 and self at x 2 give 3, abs
                // 3, while a target at -1 gives -3, abs 3.
                _distance = _targetX - _trackEnemy.CachedTransform.position.x;
                _absDistance = Mathf.Abs(_distance);
            } else {
                Vector3 curPos = _trackEnemy.CachedTransform.position;
                // The int overload of Random.Range excludes its upper bound, so the offset is -1
                // or 0, and the target x is the current x or one unit left of it.
                _targetX = curPos.x + Random.Range(-1, 1);
                _distance = _targetX - curPos.x;
                _absDistance = Mathf.Abs(_distance);
                _isInteract = false;
            }

            if (_targetFsm != null) {
                DoSetFsmBool(isInteractName.Value, _isInteract);
                DoSetFsmFloat(targetXName.Value, _targetX);
                DoSetFsmFloat(distanceName.Value, _distance);
                DoSetFsmFloat(absDistanceName.Value, _absDistance);
            }
        }

        void DoSetFsmBool(string variableName, bool value) {
            // A variable missing from the target FSM is skipped, with a warning only under
            // Global.DEBUG.
            FsmBool fb = _targetFsm.FsmVariables.FindFsmBool(variableName);
            if (fb != null) {
                fb.Value = value;
            } else if (Global.DEBUG) {
                Debug.LogWarning("Could not find variable: " + variableName);
            }
        }

        void DoSetFsmFloat(string variableName, float value) {
            FsmFloat fb = _targetFsm.FsmVariables.FindFsmFloat(variableName);
            if (fb != null) {
                fb.Value = value;
            } else if (Global.DEBUG) {
                Debug.LogWarning("Could not find variable: " + variableName);
            }
        }
    }
}
