/*
 * Sets the owner actor's invincibility, either at once when delay is 0 or after delay seconds have
 * passed on LevelManager's TimeStopFixedTime. _startTime is 0 once the change has been applied.
 * OnExit uses this with exitClear to apply the opposite value when the state ends.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions {
    [ActionCategory("AI")]
    [Tooltip("Set invincible")]
    public class SetInvincible : FsmStateAction {
        [RequiredField]
        [Tooltip("Is invincible")]
        public FsmBool isInvincible;

		[Tooltip("Invincible time")]
		public FsmFloat invincibleTime;

        public FsmFloat delay;

        public bool exitClear;

        ActorAttackState _attacker;

        private float _startTime;

        public override void Reset() {
            isInvincible = null;
            invincibleTime = null;
            delay = 0f;
            exitClear = false;
        }

        public override void OnEnter() {
            if (_attacker == null) {
                _attacker = Owner.GetComponent<ActorAttackState>();
                if (_attacker == null) {
                    if (Global.DEBUG)
                        LogWarning("Actor not found!");
                    Finish();
                    return;
                }
            }

            if (delay.Value == 0.0f) {
                _attacker.Actor.SetInvincible(isInvincible.Value, invincibleTime.Value);
                _startTime = 0f;
                Finish();
			} else {
		        // Records the start on LevelManager's clock for OnUpdate to compare against; for
		        // example, a start of 10 with a delay of 0.5 applies at 10.5 or later.
		        _startTime = LevelManager.Instance.TimeStopFixedTime;
			}
        }

        public override void OnUpdate () {
            if (LevelManager.Instance.TimeStopFixedTime - _startTime >= delay.Value) {
                _attacker.Actor.SetInvincible(isInvincible.Value, invincibleTime.Value);
                _startTime = 0f;
                Finish();
            }
        }

        public override void OnExit () {
            // _startTime is non-zero only while a delayed change is still pending, so nothing is
            // reversed if the state exits before that change fires.
            if (exitClear && _startTime == 0f) {
                _attacker.Actor.SetInvincible(!isInvincible.Value, invincibleTime.Value);
            }
        }
    }
}
