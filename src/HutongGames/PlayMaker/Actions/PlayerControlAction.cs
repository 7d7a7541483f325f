/*
 * Turns ActorController input events into FSM variables. Run and dash store the current and target
 * x positions, while defend, attack and skill store their flag or id together with a facing
 * direction. Cancel-defend clears the defend flag and fires an FSM event. Handlers are attached in
 * Awake and OnEnter and removed in OnExit, and _isRegister keeps each handler attached at most
 * once. _isEntered makes handlers ignore events outside the active state. Flags are only set here,
 * never reset, so a true value stays until other FSM actions change it.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions {
    [ActionCategory("Controller")]
    [Tooltip("Default Player controller")]
    public class PlayerControlAction : FsmStateAction {
        [UIHint(UIHint.Variable)]
        [Tooltip("Is run")]
        public FsmBool isRun;

        [UIHint(UIHint.Variable)]
        [Tooltip("Is dash")]
        public FsmBool isDash;

        [UIHint(UIHint.Variable)]
        [Tooltip("Is defend")]
        public FsmBool isDefend;

        [UIHint(UIHint.Variable)]
        [Tooltip("Is attack")]
        public FsmBool isAttack;

        [UIHint(UIHint.Variable)]
        [Tooltip("Skill id")]
        public FsmInt skillId;

        [UIHint(UIHint.Variable)]
        [Tooltip("Target")]
        public FsmFloat target;

        [UIHint(UIHint.Variable)]
        [Tooltip("Old position")]
        public FsmFloat oldPos;

        [UIHint(UIHint.Variable)]
        [Tooltip("Direction")]
        public FsmFloat direction;

        [Tooltip("Event to send if force cancel defend.")]
        public FsmEvent cancelDefend;

        private bool _isEntered;
        /// <summary>
        /// True while the six handlers are attached; it stops them being added twice, which would
        /// run each handler twice per event.
        /// </summary>
        private bool _isRegister;

        public override void Awake() {
            if (Owner == null) {
                return;
            }
            // Attaches early when an owner exists, so registration does not wait for the first
            // OnEnter, while events arriving before entry are still dropped by _isEntered.
            SubscribeEvent();
        }

        public override void Reset() {
            isRun = null;
            isDash = null;
            isDefend = null;
            isAttack = null;
            skillId = null;
            target = null;
            oldPos = null;
            direction = null;
            cancelDefend = null;
        }

        public override void OnEnter() {
            _isEntered = true;
            SubscribeEvent();
        }

        public override void OnExit() {
			_isEntered = false;
            // After the first exit, handlers are attached only while the state is active.
            UnsubscribeEvent();
        }

        void SubscribeEvent() {
            if (_isRegister)
                return;

            ActorController controller = Owner.GetComponent<ActorController>();
            // Without an ActorController nothing is attached and _isRegister stays false, so the
            // next call tries again.
            if (controller == null)
                return;

            controller.OnRunEvent += OnRun;
            controller.OnDashEvent += OnDash;
            controller.OnDefendEvent += OnDefend;
            controller.OnAttackEvent += OnAttack;
            controller.OnCastSkillEvent += OnCastSkill;
            controller.OnCancelDefendEvent += OnCancelDefend;
            _isRegister = true;
        }

        void UnsubscribeEvent() {
            if (!_isRegister)
                return;

            ActorController controller = Owner.GetComponent<ActorController>();
            if (controller == null)
                return;

            controller.OnRunEvent -= OnRun;
            controller.OnDashEvent -= OnDash;
            controller.OnDefendEvent -= OnDefend;
            controller.OnAttackEvent -= OnAttack;
            controller.OnCastSkillEvent -= OnCastSkill;
            controller.OnCancelDefendEvent -= OnCancelDefend;
            _isRegister = false;
        }

        void OnRun(Vector3 curPos, Vector3 targetPos) {
            if (!_isEntered)
                return;

            isRun.Value = true;
            // Only the x components are kept; the y and z of both positions are dropped.
            oldPos.Value = curPos.x;
            target.Value = targetPos.x;
        }

        void OnDash(Vector3 curPos, Vector3 targetPos) {
            if (!_isEntered)
                return;

            isDash.Value = true;
            oldPos.Value = curPos.x;
            target.Value = targetPos.x;
        }

        void OnDefend(bool enable, Orientation orientation) {
            if (!_isEntered)
                return;

            isDefend.Value = enable;
            // Maps orientation to a sign: Left gives -1, Right gives 1 and any other value gives
            // 0, so Right writes direction = 1.
            int dir = 0;
            if (orientation == Orientation.Left) {
                dir = -1;
            } else if (orientation == Orientation.Right) {
                dir = 1;
            }
            direction.Value = dir;
        }

        void OnAttack(bool enable, Orientation orientation) {
            if (!_isEntered)
                return;

            isAttack.Value = enable;
            int dir = 0;
            if (orientation == Orientation.Left) {
                dir = -1;
            } else if (orientation == Orientation.Right) {
                dir = 1;
            }
            direction.Value = dir;
        }

        void OnCastSkill(int id, Orientation orientation) {
            if (!_isEntered)
                return;

            skillId.Value = id;
            int dir = 0;
            if (orientation == Orientation.Left) {
                dir = -1;
            } else if (orientation == Orientation.Right) {
                dir = 1;
            }
            direction.Value = dir;
        }

        void OnCancelDefend() {
            if (!_isEntered)
                return;

            isDefend.Value = false;
            // The event is sent after isDefend is cleared, so the receiving state already sees the
            // flag as false.
            Fsm.Event(cancelDefend);
        }
    }
}
