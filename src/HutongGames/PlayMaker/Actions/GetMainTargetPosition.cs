/*
 * Finds the x position of the main opposing target and the absolute distance to it. The owner's
 * camp chooses the list to scan. The first entry that is alive and not invincible wins. With none
 * found, the nearest scene node position to the owner is used instead.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions {
    [ActionCategory("AI")]
    [Tooltip("Get main enemy pos.")]
    public class GetMainTargetPosition : FsmStateAction {

        [ActionSection("Results")]
        [UIHint(UIHint.Variable)]
        [Tooltip("Main target position.")]
        public FsmFloat targetPos;

        [UIHint(UIHint.Variable)]
        [Tooltip("Absolute distance to main target.")]
        public FsmFloat absDistance;

        ActorAttackState _attack;

        public override void Reset() {
            this.targetPos = null;
            this.absDistance = null;
        }

        // Code that runs on entering the state.
        public override void OnEnter() {

            var level = LevelManager.Instance;

            if (this._attack == null) {
                this._attack = this.Owner.GetComponent<ActorAttackState>();
                if (this._attack == null) {
                    if (Global.DEBUG) this.LogWarning("BaseAttackState not found!");
                    this.Finish();
                    return;
                }
            }

            ActorBasicState mainTarget = null;
            // Enemy-camp actors look at the players, and every other camp looks at the bosses.
            var targetList = _attack.Camp == Camp.Enemy ? level.PlayerList : level.BossList;
            var count = targetList.Count;
            for (int i = 0; i < count; i++) {
                var target = targetList[i];
                // Null, dead and invincible entries are skipped, so list order decides the main
                // target.
                if (target != null && target.IsAlive && !target.IsInvincible) {
                    mainTarget = target;
                    break;
                }
            }

            var myPos = this._attack.Actor.CachedTransform.position.x;
            // The fallback keeps targetPos set even when no valid target exists.
            this.targetPos.Value = mainTarget != null ? mainTarget.CachedTransform.position.x : GameSceneManager.Instance.GetNearestSceneNodePos(myPos);

            // Distance along x only: an owner at 3 and a target at -2 gives 5.
            this.absDistance.Value = Mathf.Abs(myPos - this.targetPos.Value);

            this.Finish();
        }
    }
}
