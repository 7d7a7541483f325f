/*
 * Reports whether the actor's animation is atomic, and sends isTrue or isFalse whenever the actor
 * signals a change. OnEnter writes the current value and finishes at once. A handler subscribed on
 * first lookup keeps reacting to change events while _isEntered is true, which lasts from OnEnter
 * until OnExit.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions {
    [ActionCategory("AI")]
    [Tooltip("Get actor animation atomic state.")]
    public class GetAnimationAtomicState : FsmStateAction {

        [ActionSection("Results")]
        [Tooltip("Is atomic")]
        [UIHint(UIHint.Variable)]
        public FsmBool isAtomic;

        [Tooltip("Event to send if the Bool variable is True.")]
        public FsmEvent isTrue;

        [Tooltip("Event to send if the Bool variable is False.")]
        public FsmEvent isFalse;

        ActorBasicState _actor;

        /// <summary>
        /// Gates the change handler so events are sent only between OnEnter and OnExit of this
        /// state.
        /// </summary>
        bool _isEntered;

        public override void Reset() {
            this.isAtomic = null;
            this.isTrue = null;
            this.isFalse = null;
        }

        // Code that runs on entering the state.
        public override void OnEnter() {
            if (this._actor == null) {
                this._actor = this.Owner.GetComponent<ActorBasicState>();
                if (this._actor == null) {
                    if (Global.DEBUG) this.LogWarning("Actor not found!");
                    this.Finish();
                    return;
                }
                // Subscribed only once, when the actor is first found, because later entries reuse
                // the cached actor.
                this._actor.OnAnimationAtomicChangedEvent += OnAnimationAtomicChanged;
            }
            // Set before Finish so the handler stays active after the action finishes, until the
            // state exits.
            this._isEntered = true;
            if (!this.isAtomic.IsNone) {
                this.isAtomic.Value = this._actor.IsAnimationAtomic;
            }

            this.Finish();
        }

        private void DoCheckState() {
            if (!this.isAtomic.IsNone) {
                this.isAtomic.Value = this._actor.IsAnimationAtomic;
            }
        }

        public override void OnExit() {
            this._isEntered = false;
        }

        private void OnAnimationAtomicChanged(bool isAtomic) {
            if (!this._isEntered) {
                return;
            }
            this.DoCheckState();
            // The event follows the flag passed by the actor, while the stored bool is read again
            // from IsAnimationAtomic.
            base.Fsm.Event(isAtomic ? this.isTrue : this.isFalse);
        }
    }
}
