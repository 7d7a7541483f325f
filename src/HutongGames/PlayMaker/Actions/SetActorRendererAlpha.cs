/*
 * Sets the alpha of every SpriteRenderer in the owner's ActorBasicState renderer list to one
 * value. It does this once, or, with everyFrame, again in each LateUpdate, so the value overrides
 * changes made during Update.
 */
using System.Collections.Generic;

using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions {
    [ActionCategory(ActionCategory.GameObject)]
    [Tooltip("Set actor renderer Alpha")]
    public class SetActorRendererAlpha : FsmStateAction {
        [RequiredField]
        [Tooltip("Actor renderer Alpha")]
        public FsmFloat alpha;

        public bool everyFrame;

        ActorBasicState _actor;

        public override void Reset() {
            _actor = null;
            everyFrame = false;
        }

        public override void OnPreprocess()
        {
            // Late update is enabled regardless of everyFrame, since the FSM calls OnLateUpdate
            // only when this flag is set.
            Fsm.HandleLateUpdate = true;
        }

        public override void OnEnter() {
            if (_actor == null) {
                _actor = Owner.GetComponent<ActorBasicState>();
                if (_actor == null) {
                    Finish();
                    return;
                }
            }

            DoSetRendererAlpha();
            if (!everyFrame) {
                Finish();
            }
        }

        public override void OnLateUpdate() {
            DoSetRendererAlpha();
        }

        void DoSetRendererAlpha() {
            List<SpriteRenderer> list = _actor.RendererList;
            Color col; float alpha = this.alpha.Value;
            for (int i = 0; i < list.Count; i++) {
                SpriteRenderer sr = list[i];
                // Color is a struct, so it is copied, its alpha is changed and it is assigned
                // back, leaving RGB as it was.
                col = sr.color; col.a = alpha;
                sr.color = col;
            }
        }
    }
}
