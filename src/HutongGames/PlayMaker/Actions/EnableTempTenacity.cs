/*
 * Raises an actor's tenacity by a set amount for a limited time while the state runs. OnEnter
 * caches the ActorBasicState and adds the bonus. OnUpdate removes it once the duration passes, and
 * OnExit removes it if the state is left first; _isExpired keeps the two removals from both
 * happening.
 */
namespace HutongGames.PlayMaker.Actions {
    [ActionCategory("AI")]
    [Tooltip("Enable temp tenacity.")]
    public class EnableTempTenacity : FsmStateAction {
        [Tooltip("Temp tenacity")]
        public FsmFloat tempTenacity;

        [Tooltip("Duration")]
        public FsmFloat duration;

        ActorBasicState _actor;

        /// <summary>
        /// Set when OnUpdate has already removed the bonus, so OnExit skips its own removal.
        /// </summary>
        bool _isExpired;

        public override void Reset() {
            this.tempTenacity = null;
            this.duration = null;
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
            }

            this._isExpired = false;
            // tempTenacity.Value is read again when the bonus is removed, so it has to stay the
            // same while the state runs for the add and remove to match.
            this._actor.AddAdditionalTenacity(this.tempTenacity.Value);
        }

        public override void OnExit() {
            if (this._actor != null && !this._isExpired) {
                this._actor.RemoveAdditionalTenacity(this.tempTenacity.Value);
            }
        }

        public override void OnUpdate() {
            // Measured in real time from state start: starting at 10.0 with duration 2 removes the
            // bonus on the first update after 12.0.
            if (FsmTime.RealtimeSinceStartup - this.State.RealStartTime > this.duration.Value) {
                this._isExpired = true;
                this._actor.RemoveAdditionalTenacity(this.tempTenacity.Value);
                this.Finish();
            }
        }
    }
}
