/*
 * Links a PlayerCommand component on the owner to FSM variables. On a Run command it writes the
 * command's parameter into targetX, sets isRun and reports Run as finished back to the component.
 * The event subscription is made once, on the first successful OnEnter, and kept across exits,
 * with _isEntered gating the handler. A command that arrives while the state is inactive is kept
 * in _curControlType and replayed on the next OnEnter, and then the stored type is reset to None.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions {
    [ActionCategory("AI")]
    [Tooltip("PlayerMoveAction")]
    public class PlayerCommandAction : FsmStateAction {
        [UIHint(UIHint.FsmFloat)]
        [Tooltip("Actor assembly point")]
        public FsmFloat targetX;

        [RequiredField]
        [UIHint(UIHint.FsmBool)]
        [Tooltip("The name of run.")]
        public FsmBool isRun;

        [RequiredField]
        [UIHint(UIHint.FsmBool)]
        [Tooltip("Is Command finish.")]
        public FsmBool isFinish;

        private PlayerCommand _playerCommand;
        /// <summary>
        /// Holds the last command type received, and it survives exits, so a Run sent while the
        /// state was inactive is still carried out on re-entry.
        /// </summary>
        private PlayerCommandType _curControlType;
        private bool _isEntered;

        public override void Reset() {
            targetX = null;
            isRun = null;
            isFinish = null;
        }

        private void HandlePlayerCommand(PlayerCommandType controlType) {
            if (!Enabled)
                return;

            _curControlType = controlType;

            if (_isEntered) {
                if (_curControlType == PlayerCommandType.Run) {
                    Run((float)_playerCommand.Parameter);
                    _playerCommand.OnCommandFinished(PlayerCommandType.Run);
                }
                _curControlType = PlayerCommandType.None;
            }
        }

        public override void OnEnter() {
            if (_playerCommand == null) {
                _playerCommand = Owner.GetComponent<PlayerCommand>();
                if (_playerCommand == null) {
                    Finish();
                    return;
                }
                _playerCommand.PlayerCommandEvent += HandlePlayerCommand;
            }

            _isEntered = true;
            // A set isFinish flag is reported to PlayerCommand as Finish once and then cleared, so
            // a later entry does not report it again.
            if (isFinish.Value) {
                _playerCommand.OnCommandFinished(PlayerCommandType.Finish);
                isFinish.Value = false;
            }

            if (_curControlType == PlayerCommandType.Run) {
                Run((float)_playerCommand.Parameter);
                _playerCommand.OnCommandFinished(PlayerCommandType.Run);
            }

            _curControlType = PlayerCommandType.None;
        }

        public override void OnExit() {
            _isEntered = false;
        }

        /// <summary>
        /// Either output may be None, and each is written only when it is bound.
        /// </summary>
        private void Run(float target) {
            if (!targetX.IsNone) {
                targetX.Value = target;
            }
            if (!isRun.IsNone) {
                isRun.Value = true;
            }
        }
    }
}
