/*
 * Sets the alpha of the SpriteRenderer on the owner while keeping its RGB. It does this once on
 * entry or, with everyFrame, again in every LateUpdate, so values set during Update are
 * overwritten.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions {
    [ActionCategory(ActionCategory.GameObject)]
    [Tooltip("Set sprite renderer Alpha")]
    public class SetSpriteRendererAlpha : FsmStateAction {
        [RequiredField]
        [Tooltip("Sprite renderer Alpha")]
        public FsmFloat alpha;

        public bool everyFrame;

        SpriteRenderer _renderer;

        public override void Reset() {
            _renderer = null;
            everyFrame = false;
        }

        public override void OnPreprocess()
        {
            // Enabled unconditionally so OnLateUpdate can run; without everyFrame the action has
            // already finished by then and is not called.
            Fsm.HandleLateUpdate = true;
        }

        public override void OnEnter() {
            if (_renderer == null) {
                // Cached after the first lookup; without a renderer the action ends and nothing is
                // set.
                _renderer = Owner.GetComponent<SpriteRenderer>();
                if (_renderer == null) {
                    Finish();
                    return;
                }
            }

            DoSetRendererAlpha();
            if (!everyFrame) {
                Finish();
            }
        }

        public override void OnLateUpdate()
        {
            DoSetRendererAlpha();
        }

        void DoSetRendererAlpha() {
            Color col = _renderer.color;
            col.a = alpha.Value;
            _renderer.color = col;
        }
    }
}
